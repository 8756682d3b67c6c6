/*
 * Asynchronous, cancellable reads from a channel, returned either as a byte sequence or placed
 * into a caller's buffer.
 */
namespace Telvonex.MediaStreaming.DataStreaming;

public interface IReadChannel : IDisposable
{
    Task<IEnumerable<byte>> ReadAsync(int numberBytes, CancellationToken ct);

    Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken ct);
}
