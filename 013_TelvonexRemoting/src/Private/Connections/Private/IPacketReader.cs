/*
 * Reads packets from a connection and handles one received byte packet.
 */
namespace Telvonex.Remoting.Private.Connections.Private
{
    interface IPacketReader
    {
        void ReadPackets(Connection connection);
        void ReceivedPacket(byte[] packet, Connection connection);
    }
}
