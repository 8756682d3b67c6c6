namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// Opens the GET half of an RTSP-over-HTTP tunnel (the server-to-client direction).
/// </summary>
internal interface IRtspHttpGetConnector : IRtspHttpConnector
{
}
