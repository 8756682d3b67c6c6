/*
 * An HTTP response: the status code and reason phrase are added to the headers, body and version
 * that the base class keeps, and joined authentication challenges and a body copy can be read.
 */
namespace Telvonex.MediaStreaming.Protocols.Http;

public class HttpResponse : HttpMessage
{
    public HttpResponse(int statusCode, string reasonPhrase, IEnumerable<KeyValuePair<string, string>> headers, byte[]? body, HttpVersion version)
        : base(headers, body, version)
    {
        StatusCode = statusCode;
        ReasonPhrase = reasonPhrase;
    }

    public int StatusCode { get; }

    public string ReasonPhrase { get; }

    /// <summary>
    /// Every WWW-Authenticate challenge of the response, joined by commas as RFC 7235 allows.
    /// </summary>
    public string? WwwAuthenticate
    {
        get
        {
            // For example, two lines "Basic realm=a" and "Digest realm=b" give "Basic realm=a,
            // Digest realm=b", and no such line gives null.
            var values = Headers.GetValues("WWW-Authenticate").ToArray();
            return values.Length == 0 ? null : string.Join(", ", values);
        }
    }

    public byte[]? Content => Body?.ToArray();
}
