/*
 * Works the same way as PtzAutotrackingClient and differs only in its endpoint path: requests go
 * to the admin.cgi path held in Url. The device check, the JSON-CGI call and the mapping of errors
 * to exceptions all stay in PtzAutotrackingClientCommon.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.PtzAutotracking.Private
{
    internal class PtzAutotrackingV3Client : IPtzAutotrackingV3Client
    {
        private const string Url = "/telvonex-cgi/ptz-autotracking/admin.cgi";
        private readonly PtzAutotrackingClientCommon ptzAutotrackingClientCommon;

        public PtzAutotrackingV3Client(PtzAutotrackingClientCommon ptzAutotrackingClientCommon)
        {
            this.ptzAutotrackingClientCommon = ptzAutotrackingClientCommon;
        }

        public async Task SetAutotrackingTargetAsync(BranenorDevice device, int objectId, CancellationToken ct)
        {
            await ptzAutotrackingClientCommon.SetAutotrackingTargetAsync(device, objectId, Url, ct);
        }
    }
}
