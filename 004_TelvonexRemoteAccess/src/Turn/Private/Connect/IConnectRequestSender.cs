/*
 * Sends a Connect request described by a ConnectRequest and asynchronously returns its
 * ConnectResult.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Turn.Private.Allocate.Private;

namespace Telvonex.RemoteAccess.Turn.Private.Connect
{
    interface IConnectRequestSender
    {
        Task<ConnectResult> SendAsync(ConnectRequest connectRequest, CancellationToken ct);
    }
}
