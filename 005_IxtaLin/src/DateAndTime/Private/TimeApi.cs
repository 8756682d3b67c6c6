/*
 * Constants shared by TimeClient: every call posts to one CGI path with API version 1.0 and names
 * its method by string.
 */
namespace IxtaLin.DateAndTime.Private
{
    internal class TimeApi
    {
        internal const string CgiPath = "/telvonex-cgi/time.cgi";
        internal const string ApiVersion = "1.0";
        internal const string GetDateTimeInfo = "getDateTimeInfo";
        internal const string SetDateTime = "setDateTime";
        internal const string SetPosixTimeZone = "setPosixTimeZone";
    }
}
