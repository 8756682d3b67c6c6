/*
 * Holds the discovery CGI path, two literal string values, and the element names for the fields of
 * a discovered device.
 */
namespace IxtaLin.Nvr.Discovery.Private
{
    internal static class DiscoveryConstants
    {
        /// <summary>
        /// The NVR CGI responsible for ONVIF device discovery.
        /// </summary>
        public const string DiscoveryCgiPath = "telvonex-cgi/nvr/system/discover.cgi";

        /// <summary>
        /// These two are literal values, not element names like the constants below.
        /// </summary>
        public const string ConnectedToSwitch = "SWITCH";
        public const string DiscoverSuccess = "DiscoverSuccess";

        public const string DeviceElementName = "Device";
        public const string NameElementName = "Name";
        public const string TypeElementName = "Type";
        public const string IpElementName = "Ip";
        public const string InterfaceElementName = "Interface";
        public const string MacElementName = "Mac";
    }
}
