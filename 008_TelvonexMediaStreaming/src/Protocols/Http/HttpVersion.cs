namespace Telvonex.MediaStreaming.Protocols.Http;

/// <summary>
/// An enumeration of declared protocol versions for HTTP/RTSP<br />
/// Declared in the request
/// </summary>
public enum HttpVersion
{
    /// <summary>
    /// Version sent in the request line.
    /// </summary>
    Version1Dot0,
    Version1Dot1
}
