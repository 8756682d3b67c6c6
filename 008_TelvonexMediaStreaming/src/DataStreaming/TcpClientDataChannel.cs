/*
 * Implements the extended data channel over a stream and the TcpClient that owns it. Every read
 * and write goes to the async stream calls. IOException, SocketException and
 * ObjectDisposedException are wrapped in DataStreamingException. The synchronous members block on
 * the async ones. Dispose releases the stream, then the client.
 */
using System.Net.Sockets;

namespace Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// A data channel over a TCP connection (its network stream, or an SSL stream over it). A read
/// of 0 bytes means the other side closed the connection; socket and stream failures become
/// <see cref="DataStreamingException"/>.
/// </summary>
internal class TcpClientDataChannel : IExtendedDataChannel
{
    private readonly Stream connectionStream;
    private readonly TcpClient tcpClient;
    private bool isDisposed;

    public TcpClientDataChannel(Stream connectionStream, TcpClient tcpClient)
    {
        this.connectionStream = connectionStream;
        this.tcpClient = tcpClient;
    }

    public async Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct)
    {
        var buffer = new byte[numberBytes];
        var read = await ReadAsync(buffer, 0, numberBytes, ct).ConfigureAwait(false);
        // The array is cut to the bytes actually read; e.g. asking for 4096 and receiving 1000
        // returns 1000 bytes, and a closed peer returns an empty array.
        Array.Resize(ref buffer, read);
        return buffer;
    }

    public async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        try
        {
            // Reads may return fewer bytes than count; callers must loop for exact lengths.
            return await connectionStream.ReadAsync(buffer.AsMemory(offset, count), ct).ConfigureAwait(false);
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException)
        {
            throw new DataStreamingException(e, "Failed to read from {0}.", this);
        }
    }

    public int Read(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        // Blocks the calling thread until the async read completes.
        return ReadAsync(buffer, offset, count, ct).GetAwaiter().GetResult();
    }

    public async Task WriteAsync(IEnumerable<byte> data, CancellationToken ct)
    {
        // An existing byte array is used as is; other sequences are copied once.
        var bytes = data as byte[] ?? data.ToArray();
        try
        {
            await connectionStream.WriteAsync(bytes, ct).ConfigureAwait(false);
            // Flushing after every write sends the data right away instead of leaving it buffered.
            await connectionStream.FlushAsync(ct).ConfigureAwait(false);
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException)
        {
            throw new DataStreamingException(e, "Failed to write to {0}.", this);
        }
    }

    public void Write(byte[] buffer, int offset, int count, CancellationToken ct)
    {
        // The segment is copied into a new array before the write.
        WriteAsync(new ArraySegment<byte>(buffer, offset, count).ToArray(), ct).GetAwaiter().GetResult();
    }

    public void Dispose()
    {
        // A second Dispose does nothing.
        if (isDisposed)
        {
            return;
        }

        isDisposed = true;
        connectionStream.Dispose();
        tcpClient.Dispose();
    }

    public override string ToString()
    {
        try
        {
            // RemoteEndPoint can throw once the socket is disposed, so ToString falls back to a
            // fixed text.
            return $"TCP channel {tcpClient.Client?.RemoteEndPoint}";
        }
        catch (ObjectDisposedException)
        {
            return "TCP channel (closed)";
        }
    }
}
