/*
 * Turns event delivery on or off for a device attached to the NVR. Both public methods go through
 * one shared helper, which calls the set-events-enabled CGI, checks the general reply and throws
 * if it is not the success marker.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using IxtaLin.Cgi;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Event.Private
{
    internal class EventsEnabledClient : IEventsEnabledClient
    {
        private readonly ICgiClient cgiClient;
        public EventsEnabledClient(ICgiClient cgiClient) => this.cgiClient = cgiClient;

        public Task SetEventsEnabledAsync(BranenorDevice device, string serialNumber, CancellationToken ct)
        {
            return CallEventsEnabledAsync(device, serialNumber, ct, setEnabled: true);
        }

        public Task SetEventsDisabledAsync(BranenorDevice device, string serialNumber, CancellationToken ct)
        {
            return CallEventsEnabledAsync(device, serialNumber, ct, setEnabled: false);
        }

        private async Task CallEventsEnabledAsync(BranenorDevice device, string serialNumber, CancellationToken ct, bool setEnabled)
        {
            Parameter.RequiresNotNull(device);
            // Blank serial numbers are rejected before the call.
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            // The device expects yes/no rather than true/false, and the serial number is sent
            // under the mac key.
            var enabledString = setEnabled ? "yes" : "no";
            var responseString = await this.cgiClient.GetStringAsync(device, "telvonex-cgi/nvr/device/seteventsenabled.cgi", new NameValueCollection
            {
                { "mac", serialNumber},
                { "enabled", enabledString}
            }, ct);

            var errorCode = EventsEnabledResponseParser.ParseGeneralResponse(responseString);
            // Any reply other than the GeneralSuccess marker logs the extracted error and throws
            // with the full response text.
            if (errorCode != EventsEnabledResponseParser.GeneralSuccess)
            {
                Log.Warn(errorCode);
                throw new BranenorException($"NVR SetEventsEnabled operation failed. Response: " +
                    $"{responseString}");
            }

            return;
        }
    }
}
