/*
 * Gives the proxy URI for an endpoint, and connects to that endpoint over an existing proxy
 * stream.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Net
{
    internal interface IConnectThroughProxyService
    {
        Uri GetUriToProxy(IPEndPoint ipEndPoint);

        Task ConnectThroughProxyAsync(IPEndPoint ipEndPoint, IStreamWrapper proxystream, CancellationToken ct);
    }
}
