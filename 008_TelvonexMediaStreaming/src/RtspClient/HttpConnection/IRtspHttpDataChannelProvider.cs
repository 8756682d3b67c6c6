/*
 * Opens an RTSP-over-HTTP data channel from HTTP parameters, getting its TCP channel through the
 * supplied delegate.
 */
namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

internal interface IRtspHttpDataChannelProvider
{
    Task<IRtspDataChannel> GetRtspHttpDataChannelAsync(
        HttpParameters parameters,
        GetExtendedDataChannelAsync getTcpChannelAsync,
        bool useCarelessMode,
        CancellationToken ct
    );
}
