/*
 * TCP counterpart of the pipe-opening client: connects to a RemoteUri and yields an IPipe.
 */
using Telvonex.Remoting.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Protocols.Tcp
{
	internal interface ITcpClientService
	{
		Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct);
	}
}
