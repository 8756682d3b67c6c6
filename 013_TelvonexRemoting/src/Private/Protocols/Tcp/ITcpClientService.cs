/*
 * Opens an IPipe over TCP to a remote URI, asynchronously and with cancellation.
 */
using Telvonex.Remoting.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Protocols.Tcp
{
    interface ITcpClientService
    {
        Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct);
    }
}
