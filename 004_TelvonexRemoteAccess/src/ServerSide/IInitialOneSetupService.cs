using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;
using Telvonex.Web.Unil;
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.RemoteAccess.ServerSide
{
    /// <summary>
    /// Entry point for setting up server with one cloud
    /// </summary>
    public interface IInitialOneSetupService
    {
        /// <summary>
        /// Setup this server with 1Cloud, registers a OAuth client for this server at 1Cloud
        /// </summary>
        /// <param name="serverId">Remote access server id</param>
        /// <param name="serverPassword">Remote access server password</param>
        /// <param name="clientCertificate">Remote access client certificate</param>
        Task<UnilUser> SetupAsync(string serverId, string serverPassword, string serverKey, X509Certificate2 clientCertificate, TokenCredentials clientTokenCredentials, CancellationToken ct);
    }
}
