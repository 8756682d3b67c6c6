/*
 * Signs in a device, a Ralnono server or a Ralnono client with a user name and password. Each call
 * resolves to OAuth credentials.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Unil.Private
{
    internal interface IDeviceSignIn
    {
        Task<OAuthCredentials> SignInDeviceAsync(string deviceUserName, string password, CancellationToken ct);

        Task<OAuthCredentials> SignInRalnonoServerAsync(string serverUserName, string password, CancellationToken ct);

        Task<OAuthCredentials> SignInRalnonoClientAsync(string userName, string password, CancellationToken ct);
    }
}
