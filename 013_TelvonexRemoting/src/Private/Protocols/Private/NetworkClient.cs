/*
 * Chooses the client transport from the URI scheme: net.tcp goes to the TCP service, http and
 * https go to the HTTP service, and any other scheme throws NotSupportedException.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Protocols.Http;
using Telvonex.Remoting.Private.Protocols.Tcp;

namespace Telvonex.Remoting.Private.Protocols.Private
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
			if (remoteUri.Scheme == Uri.UriSchemeNetTcp)
			{
				return tcpClientService.OpenPipeAsync(remoteUri, ct);
			}
			else if (remoteUri.Scheme == Uri.UriSchemeHttp || remoteUri.Scheme == Uri.UriSchemeHttps)
			{
				return httpClientService.OpenPipeAsync(remoteUri, ct);
			}
			else
			{
				// Thrown directly from this non-async method, so the caller gets the exception at
				// the call rather than from a faulted task.
				throw new NotSupportedException("Not supported scheme: " + remoteUri);
			}
		}
	}
}
