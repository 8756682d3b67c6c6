/*
 * Relative date CGI path (no leading slash), its query parameter names for action, year through
 * second and time zone, the "set" and "get" action values, and the "GMT" zone string.
 */
namespace IxtaLin.DateAndTime
{
    internal static class BranenorDateApi
    {
        internal const string DateCgiPath = "telvonex-cgi/admin/date.cgi";
        internal const string ActionParameter = "action";
        internal const string YearParameter = "year";
        internal const string MonthParameter = "month";
        internal const string DayParameter = "day";
        internal const string HourParameter = "hour";
        internal const string MinuteParameter = "minute";
        internal const string SecondParameter = "second";
        internal const string TimeZone = "timezone";
        internal const string Set = "set";
        internal const string Get = "get";
        internal const string TimeZoneGMT = "GMT";
    }
}
