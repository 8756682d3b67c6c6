/*
 * Formats a byte count by dividing by 1024 until the value drops below 1024 or the largest unit is
 * reached. Whole bytes print as an integer; larger units print with at most one decimal.
 */
using System.Globalization;

namespace Telvonex.Core.Text
{
    /// <summary>
    /// Byte counts as text for logs: "512 B", "1.5 KiB", "10 MiB" (binary units, one decimal).
    /// </summary>
    public static class DataSize
    {
        private static readonly string[] Units = { "B", "KiB", "MiB", "GiB", "TiB" };

        public static string GetByteSizeText(ulong numberBytes)
        {
            double value = numberBytes;
            var unit = 0;
            // 1536 divides once to 1.5 and prints "1.5 KiB", while 512 stays at unit 0. The loop
            // stops at TiB, so 2^50 bytes prints "1024 TiB".
            while (value >= 1024 && unit < Units.Length - 1)
            {
                value /= 1024;
                unit++;
            }

            // Bytes print from the original integer, not the double, so no decimal point appears.
            return unit == 0
                ? string.Format(CultureInfo.InvariantCulture, "{0} {1}", numberBytes, Units[unit])
                : string.Format(CultureInfo.InvariantCulture, "{0:0.#} {1}", value, Units[unit]);
        }
    }
}
