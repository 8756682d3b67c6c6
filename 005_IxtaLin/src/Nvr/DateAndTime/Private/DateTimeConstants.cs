/*
 * Holds the NVR date-and-time CGI paths, their parameter names and the format strings for date and
 * time values.
 */
namespace IxtaLin.Nvr.DateAndTime.Private
{
    internal static class DateTimeConstants
    {
        public const string NvrSetDateTimeCgiPath = "telvonex-cgi/nvr/system/setdatetime.cgi";
        public const string NvrGetDateTimeCgiPath = "telvonex-cgi/nvr/system/getdatetime.cgi";

        public const string TimeZoneParameterName = "timezone";
        public const string DateParameterName = "date";
        public const string TimeParameterName = "time";
        public const string DaylightSavingParameterName = "daylightsaving";

        public const string DateFormat = "yyyy-MM-dd";
        /// <summary>
        /// HH is the 24-hour clock, so 3 pm renders as 15:00:00.
        /// </summary>
        public const string TimeFormat = "HH:mm:ss";
    }
}
