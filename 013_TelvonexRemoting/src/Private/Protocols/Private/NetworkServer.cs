/*
 * Starts listening for pipes on a service URI by passing it to the TCP or HTTP server service
 * according to its scheme, and returns the URI that service reports. Close shuts down both
 * services together.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Protocols.Http;
using Telvonex.Remoting.Private.Protocols.Tcp;

namespace Telvonex.Remoting.Private.Protocols.Private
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
				return tcpServerService.AcceptPipesOn(serviceUri, serviceOptions);
			}
			else if (serviceUri.Scheme == Uri.UriSchemeHttp || serviceUri.Scheme == Uri.UriSchemeHttps)
			{
				return httpServerService.AcceptPipesOn(serviceUri, serviceOptions);
			}
			else
			{
				// Schemes other than net.tcp, http and https are rejected at the call.
				throw new NotSupportedException("Not supported scheme: " + serviceUri);
			}
		}

		public void Close()
		{
			// Both services are closed in turn, TCP first, whichever of them was opened.
			tcpServerService.Close();
			httpServerService.Close();
		}
	}
}
