/*
 * Receives one incoming WebRequest asynchronously, with a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common.Net.Http 
{
    interface IWebRequestReceiver
    {
        Task ReceiveAsync(WebRequest webRequest, CancellationToken ct);
    }
}
