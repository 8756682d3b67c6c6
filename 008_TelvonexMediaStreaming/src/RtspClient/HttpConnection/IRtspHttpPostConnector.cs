namespace Telvonex.MediaStreaming.RtspClient.HttpConnection;

/// <summary>
/// Opens the POST half of an RTSP-over-HTTP tunnel (the client-to-server direction).
/// </summary>
internal interface IRtspHttpPostConnector : IRtspHttpConnector
{
}
