namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// One stream's entry of an RTP-Info header: its URL and, when given, the sequence number and
    /// RTP time of its first packet.
    /// </summary>
    internal class UrlRtpInfo
    {
        public UrlRtpInfo(Uri url, ushort? sequenceNumber, uint? rtpTime)
        {
            Url = url;
            SequenceNumber = sequenceNumber;
            RtpTime = rtpTime;
        }

        public Uri Url { get; }

        public ushort? SequenceNumber { get; }

        public uint? RtpTime { get; }
    }
}
