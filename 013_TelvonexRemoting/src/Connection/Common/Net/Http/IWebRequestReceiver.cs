/*
 * Declares one asynchronous handler that takes a WebRequest and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Common.Net.Http
{
    internal interface IWebRequestReceiver
    {
        Task ReceiveAsync(WebRequest webRequest, CancellationToken ct);
    }
}
