/*
 * Builds the query for setting an NTP server: ntpaddr carries the given address, while usentp and
 * ntpaddrdhcp are always sent as yes and no.
 */
namespace IxtaLin.Nvr.Ntp.Private
{
    using System.Collections.Specialized;

    internal static class NtpRequestBuilder
    {
        public static NameValueCollection GetSetNtpServerCgiParameters(string ntpAddress)
        {
            return new NameValueCollection
                       {
                           { "ntpaddr", ntpAddress },
                           { "usentp", "yes" },
                           { "ntpaddrdhcp", "no" }
                       };
        }
    }
}
