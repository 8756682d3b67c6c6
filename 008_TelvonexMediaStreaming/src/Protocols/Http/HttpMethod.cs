namespace Telvonex.MediaStreaming.Protocols.Http;

/// <summary>
/// An enumeration of HTTP/RTSP request methods
/// </summary>
public enum HttpMethod
{
    /// <summary>
    /// The same methods are shared by the HTTP and RTSP request models.
    /// </summary>
    Options,
    Get,
    Head,
    Post,
    Put,
    Delete,
    Trace,
    Connect
}
