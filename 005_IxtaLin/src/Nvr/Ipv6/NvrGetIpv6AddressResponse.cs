/*
 * Immutable pair returned by an IPv6 query: the NVR's IPv6 status and its address string, both
 * fixed at construction.
 */
namespace IxtaLin.Nvr.Ipv6
{
    public class NvrGetIpv6AddressResponse
    {
        public NvrGetIpv6AddressResponse(NvrIpv6Status ipv6Status, string ipv6Address)
        {
            this.Ipv6Status = ipv6Status;
            this.Ipv6Address = ipv6Address;
        }

        public NvrIpv6Status Ipv6Status { get; }

        public string Ipv6Address { get; }
    }
}
