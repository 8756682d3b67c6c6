using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.MulticastDnsServiceDiscovery
{
    /// <summary>
    /// Reads and writes multicast DNS service discovery settings.
    /// </summary>
    public interface IMulticastDnsServiceDiscoveryClient
    {
        /// <summary>
        /// Function to get mdnssd (Multicast DNS Service Discovery Client) info
        /// </summary>
        /// <param name="device">BranenorDevice with device or camera network info and credentials.</param>
        /// <returns>MdnssdConfiguration</returns>
        Task<MdnssdConfiguration> GetMdnssdInfoAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Function to set mdnssd (Multicast DNS Service Discovery Client) info
        /// </summary>
        /// <param name="device">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="configuration">mdnssd configuration to set</param>
        Task SetMdnssdConfigurationAsync(BranenorDevice device, MdnssdConfiguration configuration, CancellationToken ct);

        /// <summary>
        /// Gets the versions supported by the mDNS client without any sort of authentication.
        /// </summary>
        /// <param name="device">Device to request from.</param>
        Task<IReadOnlyList<string>> GetSupportedVersionsAsync(BranenorDevice device, CancellationToken ct);
    }
}
