/*
 * Covers a server's side of signal channels under token credentials: fetching its signal server
 * login, publishing its channel endpoint with the allowed client fingerprints, and deactivating
 * it.
 */
using System.Net;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.DeviceSignalChannel
{
    public interface IServerSignalChannelService
    {
        Task<SignalServerInfo> GetSignalServerAsync(string serverId, string serverVersion, string serverKey, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Unlike in GetSignalServerAsync, serverVersion and serverKey may be null here.
        /// </summary>
        Task SetDeviceSignalChannelAsync(string serverId, IPEndPoint signalChannelEndpoint, IReadOnlyList<string> clientPublicFingerprints, string? serverVersion, string? serverKey, TokenCredentials credentials, CancellationToken ct);

        Task DeactivateServerAsync(string serverId, string? serverVersion, string? serverKey, TokenCredentials credentials, CancellationToken ct);
    }
}
