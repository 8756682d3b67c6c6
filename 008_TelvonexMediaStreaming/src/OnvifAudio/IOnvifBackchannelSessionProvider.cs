using Telvonex.MediaStreaming.OnvifAudio.Private;

namespace Telvonex.MediaStreaming.OnvifAudio;

internal interface IOnvifBackchannelSessionProvider
{
    /// <summary>
    /// Returns the live session together with its negotiation result so that callers can send audio
    /// in the agreed format.
    /// </summary>
    Task<(IBackchannelSession Session, BackchannelNegotiation Negotiation)> InitializeAsync(CancellationToken ct);

    /// <summary>
    /// Gets the backchannel wait timeout for an RTSP write
    /// </summary>
    TimeSpan GetBackchannelWriteTimeout();
}
