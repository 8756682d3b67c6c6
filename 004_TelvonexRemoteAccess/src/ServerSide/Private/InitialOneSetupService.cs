/*
 * Creates or updates a server account through the injected unil service, then waits a fixed pause
 * before logging the new user's id and name and returning that user.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Web.OAuth;
using Telvonex.Web.Unil;

namespace Telvonex.RemoteAccess.ServerSide.Private
{
    internal class InitialOneSetupService : IInitialOneSetupService
    {
        /// <summary>
        /// Pause length in milliseconds, passed to Task.Delay after the account call.
        /// </summary>
        private const int UnilCreateAccountDelay = 2000;

        private readonly IUnilService unilService;

        public InitialOneSetupService(IUnilService unilService)
        {
            this.unilService = unilService;
        }

        public async Task<UnilUser> SetupAsync(
            string serverId, string serverPassword, string serverKey, X509Certificate2 clientCertificate, TokenCredentials clientTokenCredentials, CancellationToken ct)
        {
            var unilSetup = new CreateRalnonoServerUserParameters(serverId, serverKey, serverPassword);
            Log.Info("Creating/updating server/device unil account ...");
            var unilUser = await unilService.CreateUnilRalnonoServerUserAsync(unilSetup, clientCertificate, clientTokenCredentials, ct);
            // No token is given to Task.Delay, so the full 2000 ms elapses even if ct is cancelled
            // meanwhile; if the create call throws, neither the wait nor the log line runs.
            await Task.Delay(UnilCreateAccountDelay);
            Log.Info($"Created and registered unil user {unilUser.Id}, {unilUser.UserName}");

            return unilUser;
        }
    }
}
