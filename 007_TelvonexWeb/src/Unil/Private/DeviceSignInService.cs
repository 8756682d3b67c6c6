using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Web.OAuth;
using JetBrains.Annotations;

namespace Telvonex.Web.Unil.Private
{
    /// <summary>
    /// Validates the arguments and then delegates to IDeviceSignIn. Failures from the delegate pass
    /// through unchanged.
    /// </summary>
    internal class DeviceSignInService : IDeviceSignInService
    {
        private readonly IDeviceSignIn deviceSignIn;

        public DeviceSignInService(IDeviceSignIn deviceSignIn)
        {
            this.deviceSignIn = deviceSignIn;
        }

        /// <summary>
        /// Signs the device in.
        /// </summary>
        /// <param name="deviceUserName">The device user name.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// OAuth credentials for this device.
        /// </returns>
        /// <exception cref="System.ArgumentException">Value cannot be a null reference or white space - deviceUserName</exception>
        public async Task<OAuthCredentials> SignInDeviceAsync([NotNull] string deviceUserName, [NotNull] string password, CancellationToken ct)
        {
            // Checks here fail fast before the network call, even though the delegate checks the
            // same values again.
            Parameter.RequiresNotNullOrWhiteSpace(deviceUserName);
            Parameter.RequiresNotNullOrWhiteSpace(password);

            // Awaited rather than returned directly, so this method shows in the stack trace of
            // any failure.
            return await this.deviceSignIn.SignInDeviceAsync(deviceUserName, password, ct);
        }

        /// <summary>
        /// Signs the in ralnono.
        /// </summary>
        /// <param name="serverUserName">Username of the server.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// OAuth credentials for this device.
        /// </returns>
        /// <exception cref="System.ArgumentException">Value cannot be a null reference or white space - deviceUserName</exception>
        public async Task<OAuthCredentials> SignInRalnonoServerAsync(
            [NotNull] string serverUserName,
            [NotNull] string password,
            CancellationToken ct)
        {
            // Same checks as the device sign-in. Only the server login path differs.
            Parameter.RequiresNotNullOrWhiteSpace(serverUserName);
            Parameter.RequiresNotNullOrWhiteSpace(password);

            return await this.deviceSignIn.SignInRalnonoServerAsync(serverUserName, password, ct);
        }

        /// <summary>
        /// Signs the in ralnono.
        /// </summary>
        /// <param name="userName">Username of the client.</param>
        /// <param name="password">The password.</param>
        /// <returns>
        /// OAuth credentials for this device.
        /// </returns>
        /// <exception cref="System.ArgumentException">Value cannot be a null reference or white space - deviceUserName</exception>
        public async Task<OAuthCredentials> SignInRalnonoClientAsync([NotNull] string userName, [NotNull] string password, CancellationToken ct)
        {
            // A client user name may contain characters that the delegate URL-encodes before
            // sending.
            Parameter.RequiresNotNullOrWhiteSpace(userName);
            Parameter.RequiresNotNullOrWhiteSpace(password);

            return await this.deviceSignIn.SignInRalnonoClientAsync(userName, password, ct);
        }
    }
}
