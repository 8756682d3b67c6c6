/*
 * Opens an IPipe over HTTP to a RemoteUri, asynchronously and with cancellation.
 */
using Telvonex.Remoting.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
	internal interface IHttpClientService
	{
		Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct);
	}
}
