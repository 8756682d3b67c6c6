using System;
using System.Globalization;
using System.Linq;

namespace Telvonex.Core.Text
{
    /// <summary>
    /// Provides utility methods for string formatting.
    /// </summary>
    public static class Txt
    {
        private static readonly CultureInfo TextCultureInfo;

        static Txt()
        {
            // The invariant DateTimeFormat is read-only, so it is cloned before the short date
            // pattern is changed.
            var dateTimeFormatInfo = (DateTimeFormatInfo)CultureInfo.InvariantCulture.DateTimeFormat.Clone();
            dateTimeFormatInfo.ShortDatePattern = "yyyy-MM-dd";
            // The culture is cloned as well, since the invariant culture itself cannot take a new
            // DateTimeFormat.
            TextCultureInfo = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // Dates formatted with "d" then come out as, for example, 2020-03-05, while numbers
            // still use the invariant '.' separator.
            TextCultureInfo.DateTimeFormat = dateTimeFormatInfo;
        }

        /// <summary>
        /// Converts an interpolated string to a composite format string.
        /// </summary>
        /// <param name="formattable">A string that contains a format item.</param>
        /// <returns>A string in which the format item has been replaced by the string representation of the corresponding argument.</returns>
        /// <remarks>
        /// <para>Test examples:</para>
        /// <code>var s = Txt.I($"abc{5, -3}{2.3e-2}d{4.34}"); // abc5  0.023d4.34</code>
        /// <code>Assert.Equal(I($"abc{5, -3}{2.3e-2}d{4.34}"), "abc5  0.023d4.34");</code>
        /// </remarks> 
        public static string I(FormattableString formattable)
        {
            // Formats with the fixed culture no matter what the thread's current culture is, so
            // 4.34 always prints as "4.34".
            return string.Format(TextCultureInfo, formattable.Format, formattable.GetArguments());
        }

        /// <summary>
        /// Converts an array of interpolated strings to a composite format string.
        /// </summary>
        /// <param name="stringsToJoin">Array of interpolated strings</param>
        /// <returns>A string in which the format item has been replaced by the string representation of the corresponding argument.</returns>
        /// <remarks>
        /// <para>Test examples:</para>
        /// <code>var s = Txt.I($"abc{5, -3}", $"{2.3e-2}d{4.34}"); // abc5  0.023d4.34</code>
        /// </remarks> 
        public static string I(params FormattableString[] stringsToJoin) => string.Join(string.Empty, stringsToJoin.Select(I));

    }
}
