/*
 * Routes a client connection request to the TCP or the HTTP client service by URI scheme and
 * rejects every other scheme.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Protocols.Http;
using Telvonex.Remoting.Connection.Protocols.Tcp;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Protocols.Private
{
    internal class NetworkClient : INetworkClient
    {
        private readonly ITcpClientService tcpClientService;
        private readonly IHttpClientService httpClientService;

        public NetworkClient(ITcpClientService tcpClientService, IHttpClientService httpClientService)
        {
            this.tcpClientService = tcpClientService;
            this.httpClientService = httpClientService;
        }

        public Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct)
        {
            // net.tcp goes to the TCP service. http and https share the HTTP service, which picks
            // its handshake by scheme.
            if (remoteUri.Scheme == Uri.UriSchemeNetTcp)
            {
                return tcpClientService.OpenPipeAsync(remoteUri, ct);
            }

            if (remoteUri.Scheme == Uri.UriSchemeHttp || remoteUri.Scheme == Uri.UriSchemeHttps)
            {
                return httpClientService.OpenPipeAsync(remoteUri, ct);
            }

            // Other schemes throw synchronously instead of returning a faulted task.
            throw new NotSupportedException("Not supported scheme: " + remoteUri);
        }
    }
}
