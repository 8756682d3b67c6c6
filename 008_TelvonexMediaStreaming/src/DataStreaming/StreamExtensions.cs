namespace Telvonex.MediaStreaming.DataStreaming;

public static class StreamExtensions
{
    /// <summary>
    /// Read exactly the specified number of bytes from the stream.
    /// </summary>
    /// <param name="buffer">The byte array to read data into.</param>
    /// <param name="offset">The location in buffer to begin storing the data.</param>
    /// <param name="count">The number of bytes to read.</param>
    public static async Task ReadExactlyAsync(this Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken = default)
    {
        // Counts bytes gathered across several ReadAsync calls, since one call may return fewer
        // than requested.
        int totalNbrBytesRead = 0;
        while (totalNbrBytesRead < count)
        {
            cancellationToken.ThrowIfCancellationRequested();

            // Offset advances and the remaining length shrinks each pass, so later reads fill
            // directly after earlier ones.
            int nbrBytesRead = await stream.ReadAsync(buffer.AsMemory(offset, count - totalNbrBytesRead), cancellationToken);
            // A zero-byte read means the stream ended before count bytes arrived; partial data
            // stays in buffer.
            if (nbrBytesRead == 0)
                throw new EndOfStreamException("Unexpected end of stream.");

            offset += nbrBytesRead;
            totalNbrBytesRead += nbrBytesRead;
        }
    }
}
