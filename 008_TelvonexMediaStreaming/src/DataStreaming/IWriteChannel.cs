/*
 * Asynchronous writes of a byte sequence to a channel, cancellable by token.
 */
namespace Telvonex.MediaStreaming.DataStreaming;

public interface IWriteChannel : IDisposable
{
    Task WriteAsync(IEnumerable<byte> data, CancellationToken ct);
}
