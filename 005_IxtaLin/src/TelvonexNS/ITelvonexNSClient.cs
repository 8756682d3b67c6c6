using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.TelvonexNS
{
    /// <summary>
    /// Signatures for the public API:s for the Name Server
    /// </summary>
    public interface ITelvonexNSClient
    {
        /// <summary>
        /// Register a Camera via the NameServer.
        /// The Camera will be available with a .local -dns address
        /// built from the hostname of the Camera.
        /// Function call will only succeed if the NameServer service is running and if the
        /// connection from the camera to the NameServer is successful (not blocked by firewall eg.)
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        Task RegisterAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Unregister the Camera from the Nameserver.
        /// </summary>
        /// <param name="device">The Device</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        Task UnregisterAsync(BranenorDevice device, CancellationToken ct);
    }
}
