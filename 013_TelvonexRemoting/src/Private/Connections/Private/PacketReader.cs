/*
 * Drives the receive side of a connection. ReadPackets starts a loop that reads packets until the
 * connection's token is canceled or the end-of-stream sentinel arrives, and then asks the
 * connection service to close the connection. Each packet goes through ReceivedPacket. On
 * connections other than the two mobile sync types, an empty packet is a keep-alive for
 * KeepAliveService. Anything else is deserialized with the connection's DataContext and delivered
 * to the message receiver without being awaited. Deserialization and delivery failures fault the
 * connection.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

namespace Telvonex.Remoting.Private.Connections.Private
{
    internal class PacketReader : IPacketReader
    {
        private readonly Lazy<IMessageReceiver> packetReceiver;
        private readonly Lazy<IConnectionService> connectionService;
        private readonly IMessagePacketDeserializer messagePacketDeserializer;
        private readonly IKeepAliveService keepAliveService;

        public PacketReader(Lazy<IMessageReceiver> packetReceiver, Lazy<IConnectionService> connectionService, IMessagePacketDeserializer messagePacketDeserializer, IKeepAliveService keepAliveService)
        {
            this.packetReceiver = packetReceiver;
            this.connectionService = connectionService;
            this.messagePacketDeserializer = messagePacketDeserializer;
            this.keepAliveService = keepAliveService;
        }

        public void ReadPackets(Connection connection)
        {
            var _ = packetReceiver.Create();
            var __ = connectionService.Create();

            ReadPacketsAsync(connection).CrashOnFaulted();
        }

        public void ReceivedPacket(byte[] packet, Connection connection)
        {
            try
            {
                // On MobileSyncGet and MobileSyncPost connections, an empty packet is not treated
                // as a keep-alive and goes to the deserializer instead.
                if (connection.Context.ConnectionType != ConnectionType.MobileSyncGet &&
                    connection.Context.ConnectionType != ConnectionType.MobileSyncPost &&
                    IsKeepAlivePacket(packet))
                {
                    keepAliveService.ReceivedKeepAliveOn(connection);
                    return;
                }

                var dataContext = connection.Context.ToDataContext();
                var message = messagePacketDeserializer.Deserialize(packet, dataContext);
                // Not awaited, so the next packet can be read before this delivery has finished.
                DeliverAsync(message, connection).CrashOnFaulted();
            }
            catch (Exception ex)
            {
                // Exceptions stop here, so a bad packet faults the connection without throwing
                // into the read loop.
                Log.Warn("Failed to deserialize packet {0} bytes, {1}, {2}", packet.Length, connection, ex);
                connectionService.Value.Faulted(connection, ex);
            }
        }

        private async Task ReadPacketsAsync(Connection connection)
        {
            try
            {
                var ct = connection.CT;

                while (!ct.IsCancellationRequested)
                {
                    var packet = await connection.ReadPacketAsync(ct);

                    if (IsEndOfStream(packet, connection))
                        break;

                    ReceivedPacket(packet, connection);
                }
            }
            catch (OperationCanceledException)
            {
                // ignore
            }
            catch (ObjectDisposedException ex)
            {
                // Closing
                Log.Debug($"Connection {connection} is being closed. {ex}");
            }
            catch (Exception ex)
            {
                Log.Debug("Read error on {0}", connection);
                connectionService.Value.Faulted(connection, ex);
            }
            // Reached after every exit from the try: end of stream, cancellation (otherwise
            // ignored) and any caught error.
            connectionService.Value.Close(connection);
        }

        private async Task DeliverAsync(Message message, Connection connection)
        {
            var context = connection.Context;
            try
            {
                await packetReceiver.Value.ReceiveMessageAsync(message, context);
            }
            catch (Exception ex)
            {
                Log.Warn("Data delivery failed {0}, {1}", context, ex);
                connectionService.Value.Faulted(connection, ex);
            }
        }

        private static bool IsKeepAlivePacket(byte[] packet)
        {
            // The != is a reference comparison against the shared sentinel array, so the
            // end-of-stream marker is never mistaken for a keep-alive even if it is empty.
            return packet != AsyncStream.EndOfStreamPacket && packet.Length == 0;
        }

        private static bool IsEndOfStream(byte[] packet, Connection connection)
        {
            var isEndOfStream = packet == AsyncStream.EndOfStreamPacket;
            if (isEndOfStream)
                Log.Debug("EndOfStream packet on {0}", connection);

            return isEndOfStream;
        }
    }
}
