/*
 * Fetches a device's peer list by sending an empty GetPeerListRequest through the injected web
 * service caller, then maps the wire response to GetPeersResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.AccessControl.Private;
using IxtaLin.Common;
using IxtaLin.Common.WebServices;

namespace IxtaLin.AccessControl.Services.ConnectionService
{
    internal class ConnectionClient : IConnectionClient
    {
        private readonly IBranenorWebServiceCaller<ConnectionPort> connectionCaller;

        public ConnectionClient(IBranenorWebServiceCaller<ConnectionPort> connectionCaller)
        {
            this.connectionCaller = connectionCaller;
        }

        public async Task<GetPeersResponse> GetPeerListAsync(BranenorDevice device, CancellationToken ct)
        {
            // The device picks the endpoint to call, and ct is passed straight to the caller so
            // the request can be cancelled.
            return Convert.To(await connectionCaller
                .CallAsync<GetPeerListResponse>(
                    connectionService => connectionService.GetPeerList(new GetPeerListRequest()),
                    device,
                    ct));
        }
    }
}
