/*
 * Declares HTTP operations keyed by RemoteUri. They post bytes with or without a caller-supplied
 * WebClient, get bytes or a string, open a response stream as a WebStreamHandle, and create a
 * WebClient for a URI. Every operation except CreateWebClient takes a cancellation token.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    internal interface IWebClientService
    {
        Task<byte[]> PostAsync(RemoteUri remoteUri, byte[] data, CancellationToken ct);
        Task<byte[]> PostAsync(WebClient webClient, RemoteUri remoteUri, byte[] data, CancellationToken ct);
        Task<byte[]> GetAsync(RemoteUri remoteUri, CancellationToken ct);
        Task<string> GetStringAsync(RemoteUri remoteUri, CancellationToken ct);
        Task<WebStreamHandle> OpenStreamAsync(RemoteUri remoteUri, CancellationToken ct);
        WebClient CreateWebClient(RemoteUri remoteUri);
    }
}
