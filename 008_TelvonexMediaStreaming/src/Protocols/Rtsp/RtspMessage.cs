using System.Globalization;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// What RTSP requests and responses share: the header fields (CSeq among them) and a text body.
    /// </summary>
    internal abstract class RtspMessage
    {
        public const string LineBreak = "\r\n";

        protected RtspMessage(int sequenceNumber)
        {
            Headers = new RtspHeaders();
            SequenceNumber = sequenceNumber;
        }

        protected RtspMessage(RtspHeaders headers, string body)
        {
            Headers = headers;
            Body = body;
        }

        public RtspHeaders Headers { get; }

        public int SequenceNumber
        {
            get => int.TryParse(Headers.GetValue("CSeq"), NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : -1;
            set => Headers.SetValue("CSeq", value.ToString(CultureInfo.InvariantCulture));
        }

        public string Body { get; set; }
    }
}
