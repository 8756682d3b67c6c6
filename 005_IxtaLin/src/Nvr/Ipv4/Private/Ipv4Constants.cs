/*
 * Collects the absolute CGI path that Ipv4Client requests, string names matching the fields of the
 * IPv4 configuration, the text "yes" under EnabledValue, and the name of the reply's success
 * element.
 */
namespace IxtaLin.Nvr.Ipv4.Private
{
    internal class Ipv4Constants
    {
        public const string GetIpv4ConfigurationCgiPath = "/telvonex-cgi/nvr/network/getipv4config.cgi";
        public const string AddressName = "IpAddress";
        public const string SubnetMaskName = "SubnetMask";
        public const string DefaultRouterName = "DefaultRouter";
        public const string AddressLinkLocalName = "IpAddressLinkLocal";
        public const string Ipv4EnabledName = "Enabled";
        public const string DhcpEnabledKeyName = "Dhcp";
        public const string EnabledValue = "yes";
        public const string GetIpv4ConfigSuccessElementName = "GetIpv4ConfigSuccess";
    }
}
