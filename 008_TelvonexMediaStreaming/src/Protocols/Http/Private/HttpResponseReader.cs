using System.Globalization;
using System.Text;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

/// <summary>
/// Reads an HTTP response from a channel: the status line and header fields one byte at a time
/// (so nothing after the header is consumed), then Content-Length bytes of body when asked.
/// </summary>
internal class HttpResponseReader : IHttpResponseReader
{
    private const int MaxHeaderSize = 64 * 1024;

    public async Task<HttpResponse> ReadResponseAsync(IReadChannel channel, CancellationToken ct)
    {
        var header = await ReadResponseExcludingBodyAsync(channel.ReadAsync, ct);
        var lengthText = header.Headers.GetValue("Content-Length");
        if (lengthText == null || !int.TryParse(lengthText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var length) || length <= 0)
        {
            return header;
        }

        var body = new List<byte>(length);
        while (body.Count < length)
        {
            var read = (await channel.ReadAsync(length - body.Count, ct)).ToArray();
            if (read.Length == 0)
            {
                throw new HttpMediaException("Connection closed before the whole HTTP body was read.");
            }

            body.AddRange(read);
        }

        return new HttpResponse(header.StatusCode, header.ReasonPhrase, header.Headers.Fields, body.ToArray(), header.Version);
    }

    public async Task<HttpResponse> ReadResponseExcludingBodyAsync(ReadDataAsync readDataAsync, CancellationToken ct)
    {
        var statusLine = await ReadLineAsync(readDataAsync, ct);
        var parts = statusLine.Split(new[] { ' ' }, 3);
        if (parts.Length < 2 || !parts[0].StartsWith("HTTP/", StringComparison.Ordinal) ||
            !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusCode))
        {
            throw new HttpMediaException($"Invalid HTTP status line: {statusLine}");
        }

        var headers = new List<KeyValuePair<string, string>>();
        string line;
        while ((line = await ReadLineAsync(readDataAsync, ct)).Length > 0)
        {
            var colon = line.IndexOf(':');
            if (colon <= 0)
            {
                throw new HttpMediaException($"Invalid HTTP header line: {line}");
            }

            headers.Add(new KeyValuePair<string, string>(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim()));
        }

        var version = parts[0] == "HTTP/1.0" ? HttpVersion.Version1Dot0 : HttpVersion.Version1Dot1;
        return new HttpResponse(statusCode, parts.Length > 2 ? parts[2] : string.Empty, headers, null, version);
    }

    private static async Task<string> ReadLineAsync(ReadDataAsync readDataAsync, CancellationToken ct)
    {
        var bytes = new List<byte>();
        while (true)
        {
            var read = (await readDataAsync(1, ct)).ToArray();
            if (read.Length == 0)
            {
                throw new HttpMediaException("Connection closed while reading an HTTP header.");
            }

            if (read[0] == '\n')
            {
                break;
            }

            bytes.Add(read[0]);
            if (bytes.Count > MaxHeaderSize)
            {
                throw new HttpMediaException($"HTTP header line longer than {MaxHeaderSize} bytes.");
            }
        }

        return Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
    }
}
