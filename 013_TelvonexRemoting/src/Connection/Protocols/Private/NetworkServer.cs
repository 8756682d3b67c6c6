/*
 * Routes a request to publish a service to the TCP or the HTTP server service by URI scheme, and
 * closes both services together.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Protocols.Http;
using Telvonex.Remoting.Connection.Protocols.Tcp;
using System;

namespace Telvonex.Remoting.Connection.Protocols.Private
{
    internal class NetworkServer : INetworkServer
    {
        private readonly ITcpServerService tcpServerService;
        private readonly IHttpServerService httpServerService;
        public NetworkServer(ITcpServerService tcpServerService, IHttpServerService httpServerService)
        {
            this.tcpServerService = tcpServerService;
            this.httpServerService = httpServerService;
        }

        public Uri Open(Uri serviceUri, ServiceOptions serviceOptions)
        {
            if (serviceUri.Scheme == Uri.UriSchemeNetTcp)
            {
                // The TCP service takes no options, so serviceOptions only affect HTTP and HTTPS.
                return tcpServerService.AcceptPipesOn(serviceUri);
            }

            if (serviceUri.Scheme == Uri.UriSchemeHttp || serviceUri.Scheme == Uri.UriSchemeHttps)
            {
                return httpServerService.AcceptPipesOn(serviceUri, serviceOptions);
            }

            // An unsupported scheme throws before anything is started.
            throw new NotSupportedException("Not supported scheme: " + serviceUri);
        }

        public void Close()
        {
            // Both services are closed each time, TCP first, whichever schemes were actually
            // opened.
            tcpServerService.Close();
            httpServerService.Close();
        }
    }
}
