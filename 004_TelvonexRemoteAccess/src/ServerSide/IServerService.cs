using Telvonex.RemoteAccess.Net;
using Telvonex.Web.OAuth;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.ServerSide
{
    /// <summary>
    /// Entry point for the remote access server
    /// </summary>
    public interface IServerService
    {
        /// <summary>
        /// Starts server
        /// </summary>
        /// <param name="serverId">Remote access server id</param>
        /// <param name="clientPublicFingerprints">Public key fingerprints of remote clients</param>
        /// <param name="serverCertificate">Server public and private keys</param>
        /// <param name="serverTokenCredentials">OAuth credentials for server</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task for the operation</returns>
        Task StartServerAsync(string serverId, IReadOnlyList<string> clientPublicFingerprints, X509Certificate2 serverCertificate, TokenCredentials serverTokenCredentials, CancellationToken ct);

        /// <summary>
        /// Deactivate remote access server
        /// </summary>
        /// <param name="serverId">Remote access server id</param>
        /// <param name="serverCredentials">OAuth credentials for server</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task for the operation</returns>
        Task DeactivateServerAsync(string serverId, TokenCredentials serverCredentials, CancellationToken ct);
    }
}
