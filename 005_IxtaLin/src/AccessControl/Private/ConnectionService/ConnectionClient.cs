/*
 * Requests a device's peer list through the injected connection-port caller and maps the raw
 * response with Convert.To.
 */
using System;
using System.Threading.Tasks;

namespace IxtaLin.AccessControl.Private.ConnectionService
{
    class ConnectionClient : IConnectionClient
    {
        private readonly IxtaLin.Common.WebServices.IBranenorWebServiceCaller<ConnectionPort> connectionCaller;
        public ConnectionClient(IxtaLin.Common.WebServices.IBranenorWebServiceCaller<ConnectionPort> connectionCaller)
        {
            this.connectionCaller = connectionCaller;
        }

        public async Task<GetPeersResponse> GetPeerListAsync(BranenorDevice device, System.Threading.CancellationToken ct)
        {
            // The request carries no fields. The device and token go straight to the caller, and
            // its exceptions propagate unchanged.
            var response = await connectionCaller.CallAsync(c => c.GetPeerList(new GetPeerListRequest()), device, ct);

            return Convert.To(response);
        }
    }
}
