/*
 * Backchannel session exposing its RTSP connector, client session and token, with setup under a
 * connect timeout and cleanup.
 */
using Telvonex.MediaStreaming.RtspClient;

namespace Telvonex.MediaStreaming.OnvifAudio.Private;

internal interface IBackchannelSession
{
    RtspServerConnector Connector { get; }
    RtspClientSession RtspClientSession { get; }
    CancellationToken Token { get; }

    Task EstablishSessionAsync(TimeSpan connectTimeout);

    Task CleanupAsync();
}
