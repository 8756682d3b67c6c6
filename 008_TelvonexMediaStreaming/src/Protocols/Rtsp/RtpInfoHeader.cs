/*
 * An RTP-Info value is parsed into one entry per stream, each with an absolute URL and an optional
 * sequence number and RTP time.
 */
using System.Globalization;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// The RTP-Info header of a PLAY response (RFC 2326 12.33): comma-separated entries of
    /// "url=...;seq=...;rtptime=...".
    /// </summary>
    internal class RtpInfoHeader
    {
        private RtpInfoHeader(IReadOnlyList<UrlRtpInfo> urlRtpInformation)
        {
            UrlRtpInformation = urlRtpInformation;
        }

        public IReadOnlyList<UrlRtpInfo> UrlRtpInformation { get; }

        public static RtpInfoHeader Parse(string text)
        {
            var entries = new List<UrlRtpInfo>();
            // Splitting on ",url=" instead of on every comma keeps commas inside a URL from
            // breaking an entry, and the split-off "url=" is put back on every entry after the
            // first. For example, "url=a;seq=1,url=b" gives "url=a;seq=1" and "url=b".
            foreach (var entry in text.Split(new[] { ",url=" }, StringSplitOptions.None).Select((e, i) => i == 0 ? e : "url=" + e))
            {
                Uri url = null;
                ushort? sequenceNumber = null;
                uint? rtpTime = null;
                foreach (var part in entry.Trim().Split(';'))
                {
                    // Parts without '=' and unknown names are skipped. A seq outside 0-65535 or an
                    // rtptime outside the uint range fails TryParse and stays null.
                    var equals = part.IndexOf('=');
                    if (equals < 0)
                    {
                        continue;
                    }

                    var name = part.Substring(0, equals).Trim();
                    var value = part.Substring(equals + 1).Trim();
                    if (name == "url" && Uri.TryCreate(value, UriKind.Absolute, out var parsedUrl))
                    {
                        url = parsedUrl;
                    }
                    else if (name == "seq" && ushort.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var seq))
                    {
                        sequenceNumber = seq;
                    }
                    else if (name == "rtptime" && uint.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var time))
                    {
                        rtpTime = time;
                    }
                }

                // One entry without a valid absolute URL makes the whole header fail.
                if (url == null)
                {
                    throw new RtspMediaException($"Invalid RTP-Info header: {text}");
                }

                entries.Add(new UrlRtpInfo(url, sequenceNumber, rtpTime));
            }

            return new RtpInfoHeader(entries);
        }
    }
}
