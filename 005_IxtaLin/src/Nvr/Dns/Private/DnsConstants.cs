/*
 * Paths and names for the DNS calls, which share the network IP-configuration CGIs: the
 * capitalised names are XML elements read from the get reply, and the lower-case ones are query
 * keys sent by the setter.
 */
namespace IxtaLin.Nvr.Dns.Private
{
    internal class DnsConstants
    {
        public const string GetDnsConfigurationCgiPath = "/telvonex-cgi/nvr/network/getipconfig.cgi";
        public const string SetDnsConfigurationCgiPath = "/telvonex-cgi/nvr/network/setipconfig.cgi";

        public const string HostNameName = "HostName";
        public const string FirstServerAddressName = "DnsServer1";
        public const string SecondServerAddressName = "DnsServer2";

        public const string HostNameNameLower = "hostname";
        public const string FirstServerAddressNameLower = "dnsserver1";
        public const string SecondServerAddressNameLower = "dnsserver2";

        public const string GetIpConfigSuccessElementName = "GetIpConfigSuccess";
    }
}
