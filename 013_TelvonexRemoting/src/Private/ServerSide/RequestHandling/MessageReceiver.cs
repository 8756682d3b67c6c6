/*
 * Routes each incoming message to exactly one handler by checking which payload is set, in fixed
 * priority: method request, data request, response, then data. Requests go to the request server,
 * responses to the service client and data to the data deliverer. The first non-null field wins,
 * so a message carrying several payloads is handled only for the earliest one in that order.
 */
using Telvonex.Remoting.Private.ClientSide.RequestHandling;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Connections;
using System;
using System.Threading.Tasks;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private.ServerSide.RequestHandling
{
    internal class MessageReceiver : IMessageReceiver
    {
        readonly IServiceClient serviceClient;
        readonly IRequestServer requestServer;
        readonly IDataDeliverer dataDeliverer;

        public MessageReceiver(IServiceClient serviceClient, IRequestServer requestServer, IDataDeliverer dataDeliverer)
        {
            this.serviceClient = serviceClient;
            this.requestServer = requestServer;
            this.dataDeliverer = dataDeliverer;
        }
        public async Task ReceiveMessageAsync(Message message, ConnectionContext context)
        {
            if (message.Request != null)
            {
                await requestServer.HandleMethodRequestAsync(message.Request, context);
            }
            else if (message.DataRequest != null)
            {
                await requestServer.HandleDataRequestAsync(message.DataRequest, context);
            }
            else if (message.Response != null)
            {
                await serviceClient.HandleResponseAsync(message.Response, context);
            }
            else if (message.Data != null)
            {
                await dataDeliverer.DeliverAsync(message.Data, context);
            }
            else
            {
                // A message with none of the four payloads raises NotSupportedException, with the
                // connection context appended to the message text.
                throw new NotSupportedException("Message not supported" + context);
            }
        }
    }
}
