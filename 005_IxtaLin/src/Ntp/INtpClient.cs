using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Ntp
{
    /// <summary>
    /// Reads and sets the device's NTP client configuration.
    /// </summary>
    public interface INtpClient
    {
        /// <summary>
        /// Function to get ntp info
        /// </summary>
        /// <param name="device">BranenorDevice with device or camera network info and credentials.</param>
        /// <returns>NtpClientInfo</returns>
        Task<NtpClientInfo> GetNtpInfoAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Sets network time protocol client configuration.
        /// </summary>
        /// <param name="device">BranenorDevice with device or camera network info and credentials.</param>
        /// <param name="enabled">True to enable the network time protocol client.</param>
        /// <param name="serversSource">The network time protocol server source.</param>
        /// <param name="staticServers">A list of static server names, used if the server source is static.</param>
        Task SetNtpClientConfigurationAsync(BranenorDevice device, bool enabled, NtpServersSource serversSource, IReadOnlyList<string> staticServers, CancellationToken ct);
    }
}
