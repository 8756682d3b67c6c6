/*
 * Declares a public handler that asynchronously processes one incoming web request, cancellable by
 * token.
 */
namespace Telvonex.Remoting.Private.Protocols.Http.ServerSide {
    using System.Threading;
    using System.Threading.Tasks;

    public interface IWebRequestReceiver {

        Task ReceiveAsync(WebRequest webRequest, CancellationToken ct);
    }
}
