using IxtaLin.Nvr.Discovery.Private;
using IxtaLin.Nvr.Info;
using IxtaLin.Nvr.Storage;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Discovery
{
    /// <summary>
    /// Queries the NVR for devices it has discovered on its network.
    /// </summary>
    public interface IDiscoveryClient
    {
        /// <summary>
        /// Get discovered devices for a given NVR.
        /// </summary>
        /// <param name="device">The Telvonex NVR.</param>
        /// <param name="ct">Cancellation Token</param>
        Task<IReadOnlyCollection<NvrDiscoveredDevice>> GetDiscoveredDevicesAsync(BranenorDevice device, CancellationToken ct);
    }
}
