/*
 * Declares a contract that asynchronously opens a pipe to a remote address over HTTP.
 */
namespace Telvonex.Remoting.Private.Protocols.Http.ClientSide
{
    using Telvonex.Remoting.Common;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IHttpClientService
    {
        Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct);
    }
}
