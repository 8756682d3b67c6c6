/*
 * Splits a response's text into status code, reason phrase, header fields and body. It throws
 * RtspMediaException when the status line or a header line is malformed.
 */
using System.Globalization;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// Parses a whole RTSP response (status line, header fields, body) from its text.
    /// </summary>
    internal class RtspResponseReader : IRtspResponseReader
    {
        public RtspResponse Parse(string responseText)
        {
            // The first CRLF CRLF separates the headers from the body. Without one, all of the
            // text is treated as headers and the body is empty.
            var headerEnd = responseText.IndexOf("\r\n\r\n", StringComparison.Ordinal);
            var headerText = headerEnd < 0 ? responseText : responseText.Substring(0, headerEnd);
            var body = headerEnd < 0 ? string.Empty : responseText.Substring(headerEnd + 4);
            var lines = headerText.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);

            // Splitting into at most three parts keeps the spaces in the reason phrase. "RTSP/1.0
            // 404 Not Found" gives code 404 and reason "Not Found"; a line without "RTSP/" or
            // without a numeric code throws.
            var statusLine = lines[0].Split(new[] { ' ' }, 3);
            if (statusLine.Length < 2 || !statusLine[0].StartsWith("RTSP/", StringComparison.Ordinal) ||
                !int.TryParse(statusLine[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out var statusCode))
            {
                throw new RtspMediaException($"Invalid RTSP status line: {lines[0]}");
            }

            var headers = new RtspHeaders();
            // Empty lines are skipped. Every other line needs a name before its first colon, so
            // "x" or ": x" throws.
            foreach (var line in lines.Skip(1).Where(l => l.Length > 0))
            {
                var colon = line.IndexOf(':');
                if (colon <= 0)
                {
                    throw new RtspMediaException($"Invalid RTSP header line: {line}");
                }

                headers.Add(line.Substring(0, colon).Trim(), line.Substring(colon + 1).Trim());
            }

            return new RtspResponse(statusCode, statusLine.Length > 2 ? statusLine[2] : string.Empty, headers, body);
        }
    }
}
