namespace Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// Adds synchronous read and write overloads that take a cancellation token to the async read and
/// write channels.
/// </summary>
public interface IExtendedDataChannel : IDataChannel, IReadChannel, IDisposable, IWriteChannel
{
    /// <summary>
    /// Reads up to <paramref name="count" /> bytes of data from the current data channel into <paramref name="buffer" />
    /// </summary>
    /// <param name="buffer">The byte buffer to write read data to</param>
    /// <param name="offset">The offset in <paramref name="buffer" /> where reading will start</param>
    /// <param name="count">Maximum amount of bytes to read</param>
    /// <param name="ct">A cancellation token</param>
    /// <returns></returns>
    int Read(byte[] buffer, int offset, int count, CancellationToken ct);

    /// <inheritdoc cref="Write(byte[],int,int)" />
    void Write(byte[] buffer, int offset, int count, CancellationToken ct);
}
