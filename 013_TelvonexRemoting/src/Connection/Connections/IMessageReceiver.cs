/*
 * Receives a decoded Message together with its ConnectionContext, asynchronously.
 */
using Telvonex.Remoting.Connection.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Connections
{
	internal interface IMessageReceiver
	{
		Task ReceiveMessageAsync(Message message, ConnectionContext context);
	}
}
