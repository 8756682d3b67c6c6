namespace Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// A connection that bytes are read from and written to.
/// </summary>
public interface IDataChannel : IReadChannel, IWriteChannel
{
}
