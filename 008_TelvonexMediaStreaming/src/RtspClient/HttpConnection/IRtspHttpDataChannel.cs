namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// The two halves of an RTSP-over-HTTP tunnel joined into one RTSP data channel.
/// </summary>
internal interface IRtspHttpDataChannel : IRtspDataChannel
{
}
