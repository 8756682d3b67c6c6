/*
 * A normal play time is parsed into seconds, or into a flag for now. RangeHeader uses it for the
 * start of an npt range.
 */
using System.Globalization;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// A normal play time (RFC 2326 3.6): "now", seconds ("12.5") or hours:minutes:seconds.
    /// </summary>
    internal class NptTime
    {
        private NptTime(bool isNow, double? seconds)
        {
            IsNow = isNow;
            Seconds = seconds;
        }

        public bool IsNow { get; }

        public double? Seconds { get; }

        public static NptTime Parse(string text)
        {
            text = text.Trim();
            if (text == "now")
            {
                return new NptTime(true, null);
            }

            var parts = text.Split(':');
            double seconds = 0;
            foreach (var part in parts)
            {
                if (!double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out var value))
                {
                    throw new FormatException($"Invalid npt time: {text}");
                }

                // Each colon-separated part multiplies the total so far by 60 before adding, so
                // "1:02:03.5" gives (1*60+2)*60+3.5 = 3723.5 seconds. A part that won't parse
                // throws FormatException, which RangeHeader rethrows as its own exception.
                seconds = seconds * 60 + value;
            }

            return new NptTime(false, seconds);
        }
    }
}
