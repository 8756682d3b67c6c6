/*
 * Sends a ConnectionBind request asynchronously; the returned task carries no result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind
{
    interface IConnectionBindRequestSender
    {
        Task SendAsync(ConnectionBindRequest connectionBindRequest, CancellationToken ct);
    }
}
