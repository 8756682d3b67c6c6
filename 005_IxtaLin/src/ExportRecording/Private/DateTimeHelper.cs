/*
 * Formats and parses the time text used in export CGI requests.
 */
using System;
using System.Globalization;

namespace IxtaLin.ExportRecording.Private
{
    internal static class DateTimeHelper
    {
        /// <summary>
        /// The Z is written literally and the time is not converted, so 2021-05-01 10:00:00.5
        /// becomes 2021-05-01T10:00:00.5000Z whatever its Kind.
        /// </summary>
        public static string ToCgiTimeText(DateTime time) =>
            time.ToString("yyyy-MM-ddTHH:mm:ss.ffffZ", CultureInfo.InvariantCulture);

        /// <summary>
        /// RoundtripKind keeps the kind the text states, so a trailing Z yields a UTC DateTime.
        /// </summary>
        public static bool TryParseDateTime(string datetimeString, out DateTime dateTime) =>
            DateTime.TryParse(datetimeString, null, DateTimeStyles.RoundtripKind, out dateTime);
    }
}
