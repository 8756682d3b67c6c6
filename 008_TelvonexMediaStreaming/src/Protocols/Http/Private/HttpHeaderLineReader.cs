/*
 * Bytes from a read delegate are collected until a line feed and decoded as ASCII. The headers,
 * request and response readers call this through IHttpHeaderLineReader for each start line and
 * header line.
 */
using System.Text;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

/// <summary>
/// Reads one header line a byte at a time (so nothing after the header is consumed), without
/// its CRLF.
/// </summary>
internal class HttpHeaderLineReader : IHttpHeaderLineReader
{
    private const int MaxLineLength = 64 * 1024;

    public async Task<string> ReadLineAsync(ReadDataAsync readDataAsync, CancellationToken ct)
    {
        var bytes = new List<byte>();
        while (true)
        {
            var read = (await readDataAsync(1, ct)).ToArray();
            if (read.Length == 0)
            {
                throw new HttpMediaException("Connection closed while reading an HTTP header.");
            }

            // The line feed ends the line and is not kept. Trailing carriage returns are stripped
            // after decoding, so lines ending in a bare LF are read the same way.
            if (read[0] == '\n')
            {
                break;
            }

            bytes.Add(read[0]);
            // Only kept bytes count toward the limit, not the line feed, so a line of 65,537 bytes
            // throws.
            if (bytes.Count > MaxLineLength)
            {
                throw new HttpMediaException($"HTTP header line longer than {MaxLineLength} bytes.");
            }
        }

        return Encoding.ASCII.GetString(bytes.ToArray()).TrimEnd('\r');
    }
}
