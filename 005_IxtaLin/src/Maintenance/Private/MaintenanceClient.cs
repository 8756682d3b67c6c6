/*
 * Issues a device restart and two reset commands as GET requests to admin CGI paths, each with an
 * empty parameter set. The response text is awaited and discarded. Each method therefore completes
 * once the device has answered, and failure is reported only through exceptions from the CGI
 * client.
 */
using IxtaLin.Cgi;
using System;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Maintenance.Private
{
    /// <summary>
    /// Implementation of <see cref="IMaintenanceClient"/>
    /// </summary>
    internal class MaintenanceClient : IMaintenanceClient
    {
        private readonly ICgiClient cgiClient;

        public MaintenanceClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        /// <inheritdoc cref="IMaintenanceClient.RestartAsync"/>
        public async Task RestartAsync(BranenorDevice device, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            var cgiParameters = new NameValueCollection();
            // No confirmation is read from the restart response.
            await cgiClient.GetStringAsync(device, "/telvonex-cgi/admin/restart.cgi", cgiParameters, ct);
        }

        /// <inheritdoc cref="IMaintenanceClient.RestoreSettingsAsync"/>
        public async Task RestoreSettingsAsync(BranenorDevice device, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            var cgiParameters = new NameValueCollection();
            // RestoreSettingsAsync targets factorydefault.cgi, while
            // SetFactoryDefaultSettingsAsync below targets hardfactorydefault.cgi, so keep the two
            // paths distinct when editing.
            await cgiClient.GetStringAsync(device, "/telvonex-cgi/admin/factorydefault.cgi", cgiParameters, ct);
        }

        /// <inheritdoc cref="IMaintenanceClient.SetFactoryDefaultSettingsAsync"/>
        public async Task SetFactoryDefaultSettingsAsync(BranenorDevice device, CancellationToken ct)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(device, nameof(device));

            var cgiParameters = new NameValueCollection();
            await cgiClient.GetStringAsync(device, "/telvonex-cgi/admin/hardfactorydefault.cgi", cgiParameters, ct);
        }
    }
}
