/*
 * Holds the literal pieces for building URLs by hand: the scheme prefixes, the port and path
 * separators, and the query-string start, pair and assignment markers.
 */
namespace IxtaLin.Common.Net.Private
{
    using System;

    internal static class UrlConstants
    {
        internal const String HttpProtocolPrefix = "http://";
        internal const String HttpsProtocolPrefix = "https://";
        internal const String PortSeparator = ":";
        internal const String PathSeparator = "/";

        internal const String ParameterPrefix = "?";
        internal const String ParameterSeparator = "&";
        internal const String ParameterValueSeparator = "=";
    }
}
