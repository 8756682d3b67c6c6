/*
 * Delegate that asynchronously produces an RTSP data channel and can be cancelled by token.
 */
namespace Telvonex.MediaStreaming.RtspClient;

internal delegate Task<IRtspDataChannel> GetRtspDataChannelAsync(CancellationToken ct);
