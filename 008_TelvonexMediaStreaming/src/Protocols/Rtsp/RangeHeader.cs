/*
 * Only the start of the range is kept, as either an npt time or a UTC clock time, and the other
 * stays null.
 */
using System.Globalization;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    /// <summary>
    /// The Range header of a PLAY response: "npt=start-[end]" or "clock=start-[end]" (UTC,
    /// yyyyMMddTHHmmss[.fraction]Z), with an optional ";time=" part that is ignored.
    /// </summary>
    internal class RangeHeader
    {
        private RangeHeader(NptTime nptStart, DateTime? clockStart)
        {
            NptStart = nptStart;
            ClockStart = clockStart;
        }

        public NptTime NptStart { get; }

        public DateTime? ClockStart { get; }

        public static RangeHeader Parse(string text)
        {
            var range = text.Split(';')[0].Trim();
            var equals = range.IndexOf('=');
            if (equals < 0)
            {
                throw new RtspMediaException($"Invalid Range header: {text}");
            }

            var unit = range.Substring(0, equals).Trim();
            // Only the text before the first '-' is kept. For example, "npt=10-20" gives start 10,
            // and "npt=-20" gives an empty start and so a null start.
            var start = range.Substring(equals + 1).Split('-')[0].Trim();
            try
            {
                // Unit names must match exactly, including case. Any other unit gives a header
                // with both starts null rather than an error.
                switch (unit)
                {
                    case "npt":
                        return new RangeHeader(start.Length == 0 ? null : NptTime.Parse(start), null);
                    case "clock":
                        return new RangeHeader(null, start.Length == 0 ? null : ParseClock(start));
                    default:
                        return new RangeHeader(null, null);
                }
            }
            catch (FormatException e)
            {
                // Errors from NptTime or ParseExact come out as RtspMediaException with the inner
                // message appended.
                throw new RtspMediaException($"Invalid Range header: {text}: {e.Message}");
            }
        }

        private static DateTime ParseClock(string text)
        {
            // The 'Z' is matched as literal text, so AssumeUniversal reads the time as UTC, and
            // AdjustToUniversal keeps the result's Kind as UTC instead of local.
            return DateTime.ParseExact(text, new[] { "yyyyMMdd'T'HHmmss'Z'", "yyyyMMdd'T'HHmmss.FFFFFFF'Z'" },
                CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        }
    }
}
