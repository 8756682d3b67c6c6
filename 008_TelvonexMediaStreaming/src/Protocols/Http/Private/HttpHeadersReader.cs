/*
 * Header lines are read through the line reader and split into name and value until the empty line
 * that ends the header. The request and response readers call this right after the start line.
 */
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

/// <summary>
/// Reads "Name: value" header lines up to the empty line that ends the header.
/// </summary>
internal class HttpHeadersReader : IHttpHeadersReader
{
    private readonly IHttpHeaderLineReader lineReader;

    public HttpHeadersReader(IHttpHeaderLineReader lineReader)
    {
        this.lineReader = lineReader;
    }

    public async Task<HttpHeaders> ParseAsync(ReadDataAsync readDataAsync, CancellationToken ct)
    {
        var headers = new HttpHeaders();
        string line;
        while ((line = await lineReader.ReadLineAsync(readDataAsync, ct)).Length > 0)
        {
            var colon = line.IndexOf(':');
            // A missing colon or a leading colon such as ": x" is rejected. The name and value are
            // trimmed, so "Host : a " gives Host and a.
            if (colon <= 0)
            {
                throw new HttpMediaException($"Invalid HTTP header line: {line}");
            }

            headers.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
        }

        return headers;
    }
}
