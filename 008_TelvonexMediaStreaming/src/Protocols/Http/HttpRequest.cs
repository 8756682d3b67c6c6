using System.Text;

namespace Telvonex.MediaStreaming.Protocols.Http;

/// <summary>
/// An HTTP request; <see cref="GetMessageHeaderText"/> gives its request line and header fields
/// as they go on the wire, ended by an empty line.
/// </summary>
public class HttpRequest : HttpMessage
{
    public HttpRequest(HttpMethod method, Uri uri, IEnumerable<KeyValuePair<string, string>> headers, IEnumerable<byte>? body, HttpVersion version)
        : base(headers, body, version)
    {
        Method = method;
        Uri = uri;
    }

    public HttpMethod Method { get; }

    public Uri Uri { get; }

    /// <summary>
    /// A copy of this request with the given header fields added; null adds none.
    /// </summary>
    public HttpRequest AppendHeaders(HttpHeaders? headers)
    {
        return new HttpRequest(Method, Uri, Headers.Fields.Concat(headers?.Fields ?? Array.Empty<KeyValuePair<string, string>>()), Body, Version);
    }

    public string GetMessageHeaderText()
    {
        var builder = new StringBuilder();
        var target = Uri.IsAbsoluteUri ? Uri.AbsoluteUri : Uri.OriginalString;
        builder.Append(Method.ToText()).Append(' ').Append(target).Append(' ').Append(ToText(Version)).Append("\r\n");
        foreach (var field in Headers.Fields)
        {
            builder.Append(field.Key).Append(": ").Append(field.Value).Append("\r\n");
        }

        builder.Append("\r\n");
        return builder.ToString();
    }

    public byte[] GetMessageHeaderBytes() => Encoding.ASCII.GetBytes(GetMessageHeaderText());
}
