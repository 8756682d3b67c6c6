using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.BranenorAudio.Http;

/// <summary>
/// Opens an HTTP write channel for sending audio to the device.
/// </summary>
public interface IBranenorTransmitHttpClientService
{
    /// <summary>
    /// Get a write channel to use for transmitting data with the HTTP protocol.
    /// </summary>
    Task<IWriteChannel> GetTransmitWriteChannelAsync(ConnectionBehavior connectionBehavior, CancellationToken ct);
}
