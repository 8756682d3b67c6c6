/*
 * Both the request reader and the response reader call these helpers once the header is read: one
 * reads a body of exactly the declared length, and the other maps start-line version text to an
 * HttpVersion.
 */
using System.Globalization;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Http.Private;

/// <summary>
/// What the request and response readers share: the body of Content-Length bytes, and the version.
/// </summary>
internal static class HttpBodyReader
{
    public static async Task<byte[]?> ReadAsync(IReadChannel channel, HttpHeaders headers, CancellationToken ct)
    {
        var lengthText = headers.GetValue(HttpMessage.ContentLengthHeaderName);
        // A missing, non-numeric, zero or negative Content-Length means no body, so null comes
        // back and the channel is never read.
        if (lengthText == null || !int.TryParse(lengthText, NumberStyles.Integer, CultureInfo.InvariantCulture, out var length) || length <= 0)
        {
            return null;
        }

        var body = new List<byte>(length);
        while (body.Count < length)
        {
            // Each read asks only for the bytes still missing, so nothing past the body is taken.
            // For example, with length 100 and a first read of 60, the next read asks for 40.
            var read = (await channel.ReadAsync(length - body.Count, ct)).ToArray();
            if (read.Length == 0)
            {
                throw new HttpMediaException("Connection closed before the whole HTTP body was read.");
            }

            body.AddRange(read);
        }

        return body.ToArray();
    }

    /// <summary>
    /// Only the exact text HTTP/1.0 gives 1.0, and any other version text is treated as 1.1.
    /// </summary>
    public static HttpVersion ToVersion(string text) => text == "HTTP/1.0" ? HttpVersion.Version1Dot0 : HttpVersion.Version1Dot1;
}
