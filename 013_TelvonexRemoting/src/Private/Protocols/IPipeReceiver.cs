/*
 * Takes accepted pipes either asynchronously with a cancellation token, or synchronously together
 * with a completion task, an HTTP method and a packet.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Protocols
{
    interface IPipeReceiver
    {
        Task AddAcceptedConnectionAsync(IPipe pipe, CancellationToken ct);

        void AddAcceptedConnection(IPipe pipe, Task completed, string httpMethod, byte[] packet); 
    }
}
