/*
 * ReadResponseAsync reads the status line, the headers and then any body.
 * ReadResponseExcludingBodyAsync works from a read delegate and stops once the headers are read.
 * The injected line and headers readers parse the text, and HttpBodyReader reads a body only when
 * Content-Length is positive.
 */
using System.Globalization;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

/// <summary>
/// Reads an HTTP response from a channel: the status line and header fields (nothing after the
/// header is consumed), then Content-Length bytes of body when asked.
/// </summary>
internal class HttpResponseReader : IHttpResponseReader
{
    private readonly IHttpHeaderLineReader lineReader;
    private readonly IHttpHeadersReader headersReader;

    public HttpResponseReader(IHttpHeaderLineReader lineReader, IHttpHeadersReader headersReader)
    {
        this.lineReader = lineReader;
        this.headersReader = headersReader;
    }

    public async Task<HttpResponse> ReadResponseAsync(IReadChannel channel, CancellationToken ct)
    {
        var header = await ReadResponseExcludingBodyAsync(channel.ReadAsync, ct);
        var body = await HttpBodyReader.ReadAsync(channel, header.Headers, ct);
        return body == null ? header : new HttpResponse(header.StatusCode, header.ReasonPhrase, header.Headers.Fields, body, header.Version);
    }

    public async Task<HttpResponse> ReadResponseExcludingBodyAsync(ReadDataAsync readDataAsync, CancellationToken ct)
    {
        var statusLine = await lineReader.ReadLineAsync(readDataAsync, ct);
        // Splitting into at most three parts keeps spaces inside the reason phrase. For example,
        // "HTTP/1.1 401 Unauthorized Access" gives reason "Unauthorized Access", and a line with
        // only a version and a code is accepted with an empty reason.
        var parts = statusLine.Split(new[] { ' ' }, 3);
        if (parts.Length < 2 || !parts[0].StartsWith("HTTP/", StringComparison.Ordinal) ||
            !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusCode))
        {
            throw new HttpMediaException($"Invalid HTTP status line: {statusLine}");
        }

        var headers = await headersReader.ParseAsync(readDataAsync, ct);
        // Here the version comes from the first part of the line, while a request line carries it
        // in the third.
        return new HttpResponse(statusCode, parts.Length > 2 ? parts[2] : string.Empty, headers.Fields, null, HttpBodyReader.ToVersion(parts[0]));
    }
}
