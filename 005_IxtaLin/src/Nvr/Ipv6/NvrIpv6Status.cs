/*
 * Lists IPv6 states. Enabled and Disabled are aliases of the two Supported members, so each pair
 * compares equal.
 */
namespace IxtaLin.Nvr.Ipv6
{
    public enum NvrIpv6Status
    {
        Unknown = 0,
        Ipv6SupportedAndDisabled,
        Ipv6SupportedAndEnabled,
        NotSupported,
        Enabled = Ipv6SupportedAndEnabled,
        Disabled = Ipv6SupportedAndDisabled
    }
}
