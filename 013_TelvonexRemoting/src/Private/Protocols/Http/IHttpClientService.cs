/*
 * Opens an IPipe over HTTP to a remote URI, asynchronously and with cancellation.
 */
using Telvonex.Remoting.Common;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Protocols.Http
{
    interface IHttpClientService
    {
        Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct);
    }
}
