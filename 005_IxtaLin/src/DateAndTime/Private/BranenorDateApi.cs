/*
 * Holds the string literals for the date CGI endpoint: its relative path, the names of the action,
 * year-to-second and timezone parameters, and the values set, get and GMT.
 */
namespace IxtaLin.DateAndTime.Private
{
    using System;

    internal static class BranenorDateApi
    {
        internal const String DateCgiPath = "telvonex-cgi/admin/date.cgi";
        
        internal const String ActionParameter = "action";
        
        internal const String YearParameter = "year";
        internal const String MonthParameter = "month";
        internal const String DayParameter = "day";

        internal const String HourParameter = "hour";
        internal const String MinuteParameter = "minute";
        internal const String SecondParameter = "second";

        internal const String TimeZone = "timezone";
        internal const String Set = "set";
        internal const String Get = "get";
        internal const String TimeZoneGMT = "GMT";
    }
}
