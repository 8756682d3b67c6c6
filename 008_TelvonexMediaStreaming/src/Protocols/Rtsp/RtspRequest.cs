/*
 * Builds an outgoing RTSP request and renders it as wire text. The header properties only read and
 * write named fields of the inherited header collection, so each one is a named view of that
 * collection. ToText writes the request line, then the collected headers, then a Content-Length
 * computed from the body, then a blank line and the body.
 */
using System.Globalization;
using System.Text;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// An RTSP request; <see cref="ToText"/> gives it as it goes on the wire (RTSP/1.0, CRLF line
    /// ends, Content-Length when there is a body).
    /// </summary>
    internal class RtspRequest : RtspMessage
    {
        public RtspRequest(RtspMethod method, Uri uri, int sequenceNumber)
            : base(sequenceNumber)
        {
            Method = method;
            Uri = uri;
        }

        public RtspMethod Method { get; }

        public Uri Uri { get; }

        public string Accept { get => Headers.GetValue("Accept"); set => Headers.SetValue("Accept", value); }

        public string Authorization { get => Headers.GetValue("Authorization"); set => Headers.SetValue("Authorization", value); }

        public string BlockSize { get => Headers.GetValue("Blocksize"); set => Headers.SetValue("Blocksize", value); }

        public string Range { get => Headers.GetValue("Range"); set => Headers.SetValue("Range", value); }

        public string Require { get => Headers.GetValue("Require"); set => Headers.SetValue("Require", value); }

        public string Session { get => Headers.GetValue("Session"); set => Headers.SetValue("Session", value); }

        public string Transport { get => Headers.GetValue("Transport"); set => Headers.SetValue("Transport", value); }

        public string UserAgent { get => Headers.GetValue("User-Agent"); set => Headers.SetValue("User-Agent", value); }

        public string ToText()
        {
            var builder = new StringBuilder();
            // Uri.AbsoluteUri puts the target on the request line in its escaped, absolute form.
            builder.Append(RtspMethodConverter.ToText(Method)).Append(' ').Append(Uri.AbsoluteUri).Append(" RTSP/1.0").Append(LineBreak);
            Headers.AppendTo(builder);
            var body = Body ?? string.Empty;
            if (body.Length > 0)
            {
                // Content-Length counts UTF-8 bytes, not characters. A body of "é" is one
                // character but two bytes, so the header says 2. With a null or empty body the
                // header is left out entirely.
                builder.Append("Content-Length: ").Append(Encoding.UTF8.GetByteCount(body).ToString(CultureInfo.InvariantCulture)).Append(LineBreak);
            }

            // The empty line ends the header block even when there is no body; without it the
            // receiver cannot tell that the request is complete.
            builder.Append(LineBreak).Append(body);
            return builder.ToString();
        }

        public override string ToString()
        {
            // This debug form shows only the method, the URI and the CSeq, never headers or body.
            return string.Format(CultureInfo.InvariantCulture, "RtspRequest {0} {1} CSeq: {2}", RtspMethodConverter.ToText(Method), Uri, SequenceNumber);
        }
    }
}
