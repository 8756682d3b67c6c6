/*
 * Receives one Message with its ConnectionContext asynchronously.
 */
using Telvonex.Remoting.Private.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Connections
{
    interface IMessageReceiver
    {
        Task ReceiveMessageAsync(Message message, ConnectionContext context);
    }
}
