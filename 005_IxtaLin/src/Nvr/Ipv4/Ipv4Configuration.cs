/*
 * Immutable holder for one NVR's IPv4 settings. The constructor stores the four address strings
 * and two flags exactly as given. Each value is then readable only through a get-only property, so
 * an instance never changes after it is built.
 */
namespace IxtaLin.Nvr.Ipv4
{
    public class Ipv4Configuration
    {
        public Ipv4Configuration(
            string address,
            string subnetMask,
            string defaultRouter,
            string addressLinkLocal,
            bool ipv4Enabled,
            bool dhcpEnabled)
        {
            this.Address = address;
            this.SubnetMask = subnetMask;
            this.DefaultRouter = defaultRouter;
            this.AddressLinkLocal = addressLinkLocal;
            this.Ipv4Enabled = ipv4Enabled;
            this.DhcpEnabled = dhcpEnabled;
        }

        public string Address { get; }

        public string SubnetMask { get; }

        public string DefaultRouter { get; }

        public string AddressLinkLocal { get; }

        public bool Ipv4Enabled { get; }

        public bool DhcpEnabled { get; }
    }
}
