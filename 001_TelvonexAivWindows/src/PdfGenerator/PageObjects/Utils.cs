using System;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public static class Utils
    {
        /// <summary>
        /// Formats a value with a suffix chosen by powers of expBase, one decimal place, e.g. 1536
        /// with a base of 1024 gives "1.5 k". A null or empty suffix list falls back to the default one.
        /// </summary>
        public static string LongToSufStr(long val, string[] suffixes = null, int expBase = 1000)
        {
            if (suffixes == null || suffixes.Length == 0)
            {
                suffixes = new[] { string.Empty, "k", "M", "G", "T", "P", "E", "Z", "Y", "Wow!" };
            }

            if (val == 0)
            {
                // Zero is handled here because Log(0) is negative infinity.
                return ("0 " + suffixes[0]);
            }

            if (val < 0)
            {
                // Negatives are formatted as their absolute value with a leading "-".
                return ("-" + LongToSufStr(Math.Abs(val), suffixes, expBase));
            }

            long floored = Math.Abs(val);
            int place = Convert.ToInt32(Math.Floor(Math.Log(floored, expBase)));
            var num = Math.Round(floored / Math.Pow(expBase, place), 1);
            // An index past the end of the suffix list falls back to suffix 0, with the number
            // still scaled.
            if (place >= suffixes.Length || place < 0)
            {
                Log.Warn("place was outside the bounds of the suffixes array. Defaulting to no suffix. Parameters = val: {0}, suffixes: {1}, expBase: {2}", val, string.Join(", ", suffixes), expBase);
                place = 0; // avoid IndexOutOfBoundsException below
            }
            return $"{(Math.Sign(val) * num)} {suffixes[place]}";
        }

        public static string BytesToString(long byteCount)
        {
            // 1048576 gives "1 MB".
            return LongToSufStr(byteCount, new[] { "B", "kB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" }, 1024);
        }

        public static string BpsToString(long bitrate)
        {
            var suffixes = new[] { "bps", "kbps", "Mbps", "Gbps", "Tbps", "Pbps", "Ebps", "Zbps", "Ybps" };
            return LongToSufStr(bitrate, suffixes);
        }
    }
}
