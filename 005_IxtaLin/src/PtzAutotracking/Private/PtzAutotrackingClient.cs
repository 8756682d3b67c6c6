/*
 * Sets the autotracking target on a device through the settings.fcgi endpoint path held in Url.
 * All of the work, including the device check, the JSON-CGI call and the mapping of errors to
 * exceptions, is done by the shared PtzAutotrackingClientCommon, which this class supplies only
 * with its URL.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.PtzAutotracking.Private
{
    internal class PtzAutotrackingClient : IPtzAutotrackingClient
    {
        private const string Url = "/local/telvonex-ptz-autotracking/settings.fcgi";
        private readonly PtzAutotrackingClientCommon ptzAutotrackingClientCommon;

        public PtzAutotrackingClient(PtzAutotrackingClientCommon ptzAutotrackingClientCommon)
        {
            this.ptzAutotrackingClientCommon = ptzAutotrackingClientCommon;
        }

        public async Task SetAutotrackingTargetAsync(BranenorDevice device, int objectId, CancellationToken ct)
        {
            await ptzAutotrackingClientCommon.SetAutotrackingTargetAsync(device, objectId, Url, ct);
        }
    }
}
