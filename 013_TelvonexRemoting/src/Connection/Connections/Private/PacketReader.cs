/*
 * Reads packets from a connection in a background loop and routes each one: empty packets go to
 * the keep-alive service, everything else through the deserializer to the message receiver. The
 * loop runs until the connection's token is canceled or the pipe returns the end-of-stream packet.
 * Afterwards it always asks the connection service to close the connection. Deserialize and
 * delivery errors report the connection as faulted through the connection service.
 */
using System;
using System.ServiceModel.Security;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing;

namespace Telvonex.Remoting.Connection.Connections.Private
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
      packetReceiver.Create();
      connectionService.Create();
      ReadPacketsAsync(connection).RunningInBackground();
    }

    public void ReceivedPacket(byte[] packet, Connection connection)
    {
      try
      {
        // On the two mobile sync connection types, empty packets are not taken as keep-alives;
        // they go to the deserializer like any other packet.
        if (connection.Context.ConnectionType != ConnectionType.MobileSyncGet && connection.Context.ConnectionType != ConnectionType.MobileSyncPost && IsKeepAlivePacket(packet))
        {
          keepAliveService.ReceivedKeepAliveOn(connection);
        }
        else
        {
          DataContext context = connection.Context.ToDataContext();
          Message message = messagePacketDeserializer.Deserialize(packet, context);
          // Delivery is not awaited, so the next read starts while this message is still being
          // handled.
          DeliverAsync(message, connection).RunningInBackground();
        }
      }
      catch (SecurityNegotiationException)
      {
        // A security negotiation failure is rethrown instead of reported here. From the read loop
        // it reaches that loop's catch-all, which faults and then closes the connection.
        throw;
      }
      catch (Exception e)
      {
        Log.Warn("Failed to deserialize packet {0} bytes, {1}, {2}", packet.Length, connection, e);
        connectionService.Value.Faulted(connection, e);
      }
    }

    private async Task ReadPacketsAsync(Connection connection)
    {
      try
      {
        CancellationToken ct = connection.CT;
        while (!ct.IsCancellationRequested)
        {
          byte[] packet = await connection.ReadPacketAsync(ct);
          // End of stream is tested by reference before routing, because the end-of-stream packet
          // is also empty and would otherwise be taken for a keep-alive.
          if (IsEndOfStream(packet, connection)) break;
          ReceivedPacket(packet, connection);
        }
      }
      catch (OperationCanceledException)
      {
        // expected without logging a warning
      }
      catch (ObjectDisposedException)
      {
        // expected without logging a warning
      }
      catch (Exception e)
      {
        Log.Debug("Read error on {0}", connection);
        connectionService.Value.Faulted(connection, e);
      }
      // Every exit from the loop reaches this line, since all exceptions are caught above. The
      // connection is therefore closed after cancellation, end of stream or an error.
      connectionService.Value.Close(connection);
    }

    private async Task DeliverAsync(Message message, Connection connection)
    {
      ConnectionContext context = connection.Context;
      try
      {
        await packetReceiver.Value.ReceiveMessageAsync(message, context);
      }
      catch (SecurityNegotiationException)
      {
        throw;
      }
      catch (Exception e)
      {
        Log.Warn("Data delivery failed {0}, {1}", context, e);
        connectionService.Value.Faulted(connection, e);
      }
    }

    /// <summary>
    /// Reference inequality matters here: an empty array that is not the shared end-of-stream
    /// instance counts as a keep-alive.
    /// </summary>
    private static bool IsKeepAlivePacket(byte[] packet)
    {
      // keep alive packet is an empty array but not an EndOfStreamPacket which is also an empty array
      return packet != AsyncStream.EndOfStreamPacket && packet.Length == 0;
    }

    private static bool IsEndOfStream(byte[] packet, Connection connection)
    {
      bool isEndOfStream = packet == AsyncStream.EndOfStreamPacket;
      if (isEndOfStream) Log.Debug("EndOfStream packet on {0}", connection);
      return isEndOfStream;
    }
  }
}
