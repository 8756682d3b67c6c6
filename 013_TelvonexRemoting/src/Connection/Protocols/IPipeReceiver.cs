/*
 * Accepts server-side pipes, either asynchronously or together with a completion Task, an HTTP
 * method and a packet.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Protocols
{
	internal interface IPipeReceiver
	{
		Task AddAcceptedConnectionAsync(IPipe pipe, CancellationToken ct);
		void AddAcceptedConnection(IPipe pipe, Task completed, string httpMethod, byte[] packet);
	}
}
