using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.AssignIP
{
    /// <summary>
    /// Signatures for the public API:s for the assign IP service
    /// </summary>
    public interface IAssignIPClient
    {
        /// <summary>
        /// Enable DHCP
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        Task EnableDhcpAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Set static IP configuration
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="address">IP address</param>
        /// <param name="subnetMask">Subnet mask</param>
        /// <param name="defaultRouter">Default Gateway</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        Task SetStaticIpAsync(BranenorDevice device, string address, string subnetMask, string defaultRouter, CancellationToken ct);
    }
}
