using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.DeviceService
{
    /// <summary>
    /// Switches the device's HTTP/HTTPS connection policy; the HTTPS variant keeps HTTP reachable
    /// but redirects it.
    /// </summary>
    public interface IHttpConfigurationClient
    {
        /// <summary>
        /// Enable access through both HTTPS and HTTP, but redirect HTTP to HTTPS
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">The cancellation token</param>
        Task SetConnectionPolicyToHttpsAsync([NotNull] BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Enable access through both HTTPS and HTTP
        /// </summary>
        /// <param name="device">The device</param>
        /// <param name="ct">The cancellation token</param>
        Task SetConnectionPolicyToHttpAsync([NotNull] BranenorDevice device, CancellationToken ct);
    }
}
