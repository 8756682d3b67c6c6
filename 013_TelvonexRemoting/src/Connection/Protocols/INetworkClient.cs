/*
 * Protocol-neutral client contract: opens an IPipe to a RemoteUri asynchronously, with
 * cancellation.
 */
using Telvonex.Remoting.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Protocols
{
	internal interface INetworkClient
	{
		Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct);
	}
}
