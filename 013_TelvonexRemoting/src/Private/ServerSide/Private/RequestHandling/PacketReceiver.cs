/*
 * Routes each raw packet that arrives on a connection to its handler. A zero-length packet counts
 * as a keep-alive and only notifies the keep-alive service. Any other packet is deserialized as a
 * Message, using a DataContext built from the connection's call context, and dispatched without
 * awaiting. Method calls and data requests go to the request server, responses to the service
 * client and data to the data deliverer. A failure, whether in deserializing or in later delivery,
 * is logged and reported to the connection service as a fault on that connection.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Core.Reflection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Common.Net;
using Telvonex.Remoting.Private.Connections;
using Telvonex.Remoting.Private.Connections.Private;
using Telvonex.Remoting.Private.Serializing;
using Telvonex.Remoting.Private.ClientSide.Private.RequestHandling;

namespace Telvonex.Remoting.Private.ServerSide.Private.RequestHandling
{
    internal class PacketReceiver : IPacketReceiver
    {
        private readonly ISerializer serializer;
        private readonly IServiceClient serviceClient;
        private readonly IRequestServer requestServer;
        private readonly IDataDeliverer dataDeliverer;
        private readonly IConnectionService connectionService;
        private readonly IKeepAliveService keepAliveService;

        public PacketReceiver(ISerializer serializer,
                              IServiceClient serviceClient,
                              IRequestServer requestServer,
                              IDataDeliverer dataDeliverer,
                              IConnectionService connectionService,
                              IKeepAliveService keepAliveService)
        {
            this.serializer = serializer;
            this.serviceClient = serviceClient;
            this.requestServer = requestServer;
            this.dataDeliverer = dataDeliverer;
            this.connectionService = connectionService;
            this.keepAliveService = keepAliveService;
        }

        public void ReceivedPacket(byte[] packet, Connection connection)
        {
            try
            {
                // Checked before deserializing, so an empty keep-alive packet never reaches the
                // serializer.
                if (IsKeepAlivePacket(packet))
                {
                    keepAliveService.ReceivedKeepAliveOn(connection);
                    return;
                }

                var dataContext = GetDataContext(connection);
                var message = Deserialize(packet, dataContext);
                // Not awaited, so ReceivedPacket returns as soon as the message is decoded.
                // Delivery errors cannot surface here, so DeliverAsync catches them itself.
                DeliverAsync(message, connection).RunningInBackground();
            }
            catch (Exception e)
            {
                Log.Warn("Failed to deserialize packet {0} bytes, {1}, {2}", packet.Length, connection, e);
                // This catch covers the keep-alive call and deserialization only; errors from the
                // background delivery are faulted inside DeliverAsync.
                connectionService.Faulted(connection, e);
            }
        }

        private Message Deserialize(byte[] packet, DataContext context) => (Message)serializer.Deserialize(typeof(Message), packet, context);

        private static DataContext GetDataContext(Connection connection)
        {
            var callContext = connection.CallContext;
            // A new context is built for each packet from the call context's local id and
            // connection URI.
            return new DataContext(callContext.LocalId, callContext.ConnectionUri);
        }

        private async Task DeliverAsync(Message message, Connection connection)
        {
            var callContext = connection.CallContext;
            try
            {
                // Only the first non-null field is handled, in the order Method, DataRequest,
                // Response, Data. A message with none of them throws and is faulted in the catch
                // below.
                if (message.Method != null)
                    await requestServer.HandleMethodRequestAsync(message.Method, callContext);
                else if (message.DataRequest != null)
                    await requestServer.HandleDataRequestAsync(message.DataRequest, callContext);
                else if (message.Response != null)
                    await serviceClient.HandleResponseAsync(message.Response, callContext);
                else if (message.Data != null)
                    await dataDeliverer.DeliverAsync(message.Data, callContext);
                else
                    throw new NotSupportedException("Message not supported" + callContext);
            }
            catch (Exception e)
            {
                Log.Warn("Data delivery failed {0}, {1}", callContext, e);
                connectionService.Faulted(connection, e);
            }
        }

        /// <summary>
        /// The arrays are compared by reference, so only that exact EndOfStreamPacket instance is
        /// excluded; any other empty array counts as a keep-alive.
        /// </summary>
        private static bool IsKeepAlivePacket(byte[] packet) => packet != AsyncStream.EndOfStreamPacket && packet.Length == 0;
    }
}
