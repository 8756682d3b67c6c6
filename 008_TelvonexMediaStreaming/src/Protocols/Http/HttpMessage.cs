/*
 * Base for HTTP messages: it stores the header fields, an optional body and the protocol version,
 * and gives derived classes the version text for the start line.
 */
namespace Telvonex.MediaStreaming.Protocols.Http;

/// <summary>
/// What HTTP requests and responses share: header fields and a body.
/// </summary>
public abstract class HttpMessage
{
    public const string ContentLengthHeaderName = "Content-Length";

    protected HttpMessage(IEnumerable<KeyValuePair<string, string>> headers, IEnumerable<byte>? body, HttpVersion version)
    {
        // Null headers become an empty collection; the body may stay null.
        Headers = new HttpHeaders(headers ?? Array.Empty<KeyValuePair<string, string>>());
        Body = body;
        Version = version;
    }

    public HttpHeaders Headers { get; }

    public IEnumerable<byte>? Body { get; }

    public HttpVersion Version { get; }

    /// <summary>
    /// Any version other than 1.0 is written as HTTP/1.1.
    /// </summary>
    protected static string ToText(HttpVersion version) => version == HttpVersion.Version1Dot0 ? "HTTP/1.0" : "HTTP/1.1";
}
