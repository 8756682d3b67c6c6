using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Unil
{
    /// <summary>
    /// Service for sign in to devices.
    /// </summary>
    public interface IDeviceSignInService
    {
        /// <summary>
        /// Sign in to a device.
        /// </summary>
        /// <param name="deviceUserName">The username of the device.</param>
        /// <param name="password">The password of the device.</param>
        /// <returns>A task that resolves to OAuth credentials of the device.</returns>
        Task<OAuthCredentials> SignInDeviceAsync(string deviceUserName, string password, CancellationToken ct);

        /// <summary>
        /// Sign in to an ralnono server.
        /// </summary>
        /// <param name="serverUserName">The username of the ralnono server.</param>
        /// <param name="password">The password of the ralnono server.</param>
        /// <returns>A task that resolves to OAuth credentials of the ralnono server.</returns>
        Task<OAuthCredentials> SignInRalnonoServerAsync(string serverUserName, string password, CancellationToken ct);

        /// <summary>
        /// Sign in to an ralnono client.
        /// </summary>
        /// <param name="userName">The username of the ralnono client.</param>
        /// <param name="password">The password of the ralnono client.</param>
        /// <returns>A task that resolves to OAuth credentials of the ralnono client.</returns>
        Task<OAuthCredentials> SignInRalnonoClientAsync(string userName, string password, CancellationToken ct);
    }
}
