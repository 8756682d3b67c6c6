/*
 * Opens an IPipe to a remote URI, with the same signature as the HTTP and TCP client services.
 */
using Telvonex.Remoting.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Protocols
{
    interface INetworkClient
    {
        Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct);
    }
}
