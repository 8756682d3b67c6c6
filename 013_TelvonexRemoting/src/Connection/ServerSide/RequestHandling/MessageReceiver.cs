/*
 * Dispatches an incoming message to the matching component: method and data requests go to the
 * request server, responses go to the service client, and plain data goes to the data deliverer.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Remoting.Connection.ClientSide.RequestHandling;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Connections;

namespace Telvonex.Remoting.Connection.ServerSide.RequestHandling
{
    internal class MessageReceiver : IMessageReceiver
    {
        private readonly IServiceClient serviceClient;
        private readonly IRequestServer requestServer;
        private readonly IDataDeliverer dataDeliverer;

        public MessageReceiver(IServiceClient serviceClient, IRequestServer requestServer,
            IDataDeliverer dataDeliverer)
        {
            this.serviceClient = serviceClient;
            this.requestServer = requestServer;
            this.dataDeliverer = dataDeliverer;
        }

        /// <summary>
        /// Fields are checked in a fixed order and only the first non-null one is handled, so a
        /// message carrying both a Request and Data is treated as a method request only. A message
        /// with none of the four fields set throws NotSupportedException with the connection
        /// context appended to the text.
        /// </summary>
        public async Task ReceiveMessageAsync(Message message, ConnectionContext context)
        {
            if (message.Request != null)
            {
                await requestServer.HandleMethodRequestAsync(message.Request, context);
            }else if (message.DataRequest != null)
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
                throw new NotSupportedException("Message not supported" + context);
            }
        }
    }
}
