/*
 * Pieces for building URLs by hand: the http and https scheme prefixes including "://", port and
 * path separators, and the query markers "?", "&" and "=".
 */
namespace IxtaLin.Common.Net
{
    internal static class UrlConstants
    {
        internal const string HttpProtocolPrefix = "http://";
        internal const string HttpsProtocolPrefix = "https://";
        internal const string PortSeparator = ":";
        internal const string PathSeparator = "/";
        internal const string ParameterPrefix = "?";
        internal const string ParameterSeparator = "&";
        internal const string ParameterValueSeparator = "=";
    }
}
