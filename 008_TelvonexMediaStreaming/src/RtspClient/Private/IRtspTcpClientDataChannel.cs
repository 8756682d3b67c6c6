namespace Telvonex.MediaStreaming.RtspClient.Private;

/// <summary>
/// An RTSP data channel over one TCP connection (RTSP and interleaved RTP on the same socket).
/// </summary>
internal interface IRtspTcpClientDataChannel : IRtspDataChannel
{
}
