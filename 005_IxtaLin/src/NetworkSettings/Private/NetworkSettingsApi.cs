/*
 * Holds the string constants for the network settings CGI: the request path, the API version
 * strings and the method names sent to it, with no behavior of their own.
 */
namespace IxtaLin.NetworkSettings.Private
{
    internal class NetworkSettingsApi
    {
        internal const string CgiPath = "telvonex-cgi/network_settings.cgi";

        internal const string ApiVersion = "1.0";

        /// <summary>
        /// A second version string, kept apart from ApiVersion and paired by name with
        /// setIPv6AddressConfiguration.
        /// </summary>
        internal const string ApiVersionSetIPv6AddressConfiguration = "1.6";

        internal const string GetNetworkInfo = "getNetworkInfo";

        internal const string TestWlanStationSettings = "testWLANStationSettings";

        internal const string SetHostNameConfiguration = "setHostnameConfiguration";

        internal const string SetIPv4AddressConfiguration = "setIPv4AddressConfiguration";

        internal const string SetIPv6AddressConfiguration = "setIPv6AddressConfiguration";

        internal const string SetResolverConfiguration = "setResolverConfiguration";

        internal const string SetGlobalProxyConfiguration = "setGlobalProxyConfiguration";
    }
}
