/*
 * Declares an asynchronous web client that posts bytes, gets bytes, or opens a stream handle for a
 * remote address, each cancellable by token.
 */
namespace Telvonex.Remoting.Private.Protocols.Http.ClientSide
{
    using Telvonex.Remoting.Common;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IHttpWebClient
    {
        Task<Byte[]> PostAsync(RemoteUri remoteUri, Byte[] data, CancellationToken ct);

        Task<Byte[]> GetAsync(RemoteUri remoteUri, CancellationToken ct);

        Task<HttpStreamHandle> OpenStreamAsync(RemoteUri remoteUri, CancellationToken ct);
    }
}
