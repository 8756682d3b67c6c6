using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Unil
{
    /// <summary>
    /// Service for managing users.
    /// </summary>
    public interface IUnilService
    {
        /// <summary>
        /// Create a user.
        /// </summary>
        /// <param name="parameters">The parameters to use for creating the user</param>
        /// <param name="clientCertificate">The client certificate to use.</param>
        /// <param name="credentials">The token credentials to use for authenticating the service call.</param>
        /// <returns>A <see cref="UnilUser"/>.</returns>
        Task<UnilUser> CreateUnilUserAsync(CreateUserParameters parameters, X509Certificate2 clientCertificate, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Create an RALNONO server user.
        /// </summary>
        /// <param name="parameters">The parameters to be used for creatring the RALNONO server user.</param>
        /// <param name="clientCertificate">The client certificate to use.</param>
        /// <returns>A <see cref="UnilUser"/></returns>
        Task<UnilUser> CreateUnilRalnonoServerUserAsync(CreateRalnonoServerUserParameters parameters, X509Certificate2 clientCertificate, TokenCredentials credentials, CancellationToken ct);
    }
}
