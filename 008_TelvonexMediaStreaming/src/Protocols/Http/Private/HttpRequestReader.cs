/*
 * ReadRequestAsync reads the request line, the headers and then any body.
 * ReadRequestExcludingBodyAsync needs only a read delegate and stops after the headers, so a
 * caller can keep reading the stream itself. Line parsing goes through the injected line and
 * headers readers, and the body goes through HttpBodyReader.
 */
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

/// <summary>
/// Reads an HTTP request from a channel: the request line and header fields (nothing after the
/// header is consumed), then Content-Length bytes of body when asked.
/// </summary>
internal class HttpRequestReader : IHttpRequestReader
{
    private readonly IHttpHeaderLineReader lineReader;
    private readonly IHttpHeadersReader headersReader;

    public HttpRequestReader(IHttpHeaderLineReader lineReader, IHttpHeadersReader headersReader)
    {
        this.lineReader = lineReader;
        this.headersReader = headersReader;
    }

    public async Task<HttpRequest> ReadRequestAsync(IReadChannel channel, CancellationToken ct)
    {
        var header = await ReadRequestExcludingBodyAsync(channel.ReadAsync, ct);
        var body = await HttpBodyReader.ReadAsync(channel, header.Headers, ct);
        // If there is no body, the header-only request is returned unchanged. Otherwise a new
        // request is built from its parts plus the body.
        return body == null ? header : new HttpRequest(header.Method, header.Uri, header.Headers.Fields, body, header.Version);
    }

    public async Task<HttpRequest> ReadRequestExcludingBodyAsync(ReadDataAsync readDataAsync, CancellationToken ct)
    {
        var requestLine = await lineReader.ReadLineAsync(readDataAsync, ct);
        // The line must split on single spaces into exactly three parts, so a doubled space gives
        // four parts and throws. A method that HttpMethod lacks (case is ignored), a URI that
        // won't parse, or a third part not starting with HTTP/ also throws.
        var parts = requestLine.Split(' ');
        if (parts.Length != 3 || !Enum.TryParse<HttpMethod>(parts[0], true, out var method) ||
            !Uri.TryCreate(parts[1], UriKind.RelativeOrAbsolute, out var uri) || !parts[2].StartsWith("HTTP/", StringComparison.Ordinal))
        {
            throw new HttpMediaException($"Invalid HTTP request line: {requestLine}");
        }

        var headers = await headersReader.ParseAsync(readDataAsync, ct);
        return new HttpRequest(method, uri, headers.Fields, null, HttpBodyReader.ToVersion(parts[2]));
    }
}
