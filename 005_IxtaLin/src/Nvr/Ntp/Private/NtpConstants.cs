/*
 * Holds the NVR NTP CGI paths, the query parameter names for setting NTP, and the element names
 * read from a get response.
 */
namespace IxtaLin.Nvr.Ntp.Private
{
    internal static class NtpConstants
    {
        public const string SetNtpCgiPath = "telvonex-cgi/nvr/network/setntpconfig.cgi";
        public const string GetNtpCgiPath = "telvonex-cgi/nvr/network/getntpconfig.cgi";

        public const string UseNtp = "usentp";
        public const string NtpAddress = "ntpaddr";
        public const string NtpProvidedByDhcpShouldBeUsed = "ntpaddrdhcp";

        public const string GetNtpConfigurationSuccessElementName = "GetNtpConfigSuccess";
        public const string UseNtpElementName = "UseNTP";
        public const string NtpAddressElementName = "NTPAddress";
    }
}
