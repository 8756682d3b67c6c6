/*
 * HTTP client helper keyed by remote URI. It posts bytes and gets bytes back, gets bytes or a
 * string, opens a stream as a WebStreamHandle, and creates a WebClient for a URI. The second
 * PostAsync overload takes a WebClient from the caller, for example one built by CreateWebClient.
 */
using Telvonex.Remoting.Common;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common.Net.Http 
{
    interface IWebClientService
    {
        Task<byte[]> PostAsync(RemoteUri remoteUri, byte[] data, CancellationToken ct);
        Task<byte[]> PostAsync(WebClient webClient, RemoteUri remoteUri, byte[] data, CancellationToken ct);
        Task<byte[]> GetAsync(RemoteUri remoteUri, CancellationToken ct);
        Task<string> GetStringAsync(RemoteUri remoteUri, CancellationToken ct);
        Task<WebStreamHandle> OpenStreamAsync(RemoteUri remoteUri, CancellationToken ct);
        WebClient CreateWebClient(RemoteUri remoteUri);
    }
}
