/*
 * Holds the relative CGI paths for reading and writing IPv6 settings, the reply element names the
 * parser looks up, and the request parameters that switch IPv6 on or off.
 */
namespace IxtaLin.Nvr.Ipv6.Private
{
    using System.Collections.Specialized;

    internal class Ipv6Constants
    {
        public const string GetIpv6AddressCgiPath = "telvonex-cgi/nvr/network/getipv6config.cgi";
        public const string SetIpv6CgiPath = "telvonex-cgi/nvr/network/setipv6config.cgi";

        public const string LinkLocalIpv6AddressElement = "LinkLocalIpv6Address";
        public const string LinkLocalIpv6EnabledElement = "Enabled";

        public const string Yes = "yes";

        private const string Enabled = "enabled";
        private const string No = "no";

        /// <summary>
        /// Each access builds a new collection, so a caller that changes the returned parameters
        /// does not affect later requests; enabling sends enabled=yes and disabling enabled=no.
        /// </summary>
        public static NameValueCollection GetEnableIpv6Parameters =>
            new NameValueCollection
                {
                    { Enabled, Yes }
                };

        public static NameValueCollection GetDisableIpv6Parameters =>
            new NameValueCollection
                {
                    { Enabled, No }
                };
    }
}
