using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
    /// <summary>
    /// Reads the UtcTime attribute of the first ONVIF metadata element in an RTP packet's XML
    /// (e.g. &lt;tt:Frame UtcTime="2024-01-01T12:00:00.123Z"&gt;); null when the packet has none.
    /// </summary>
    internal class RtpMetadataUtcTimeParser : IRtpMetadataUtcTimeParser
    {
        private static readonly Regex UtcTimeRegex = new Regex("UtcTime=\"(?<time>[^\"]+)\"");

        public DateTime? ParseUtcTime(ByteArraySpan rtpPacketData)
        {
            var match = UtcTimeRegex.Match(Encoding.UTF8.GetString(rtpPacketData.ToByteArray()));
            if (match.Success && DateTime.TryParse(match.Groups["time"].Value, CultureInfo.InvariantCulture,
                    DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var time))
            {
                return time;
            }

            return null;
        }
    }
}
