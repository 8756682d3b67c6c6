/*
 * Reads packets from a Connection and handles each raw packet received on it.
 */
namespace Telvonex.Remoting.Connection.Connections.Private
{
	internal interface IPacketReader
	{
		void ReadPackets(Connection connection);
		void ReceivedPacket(byte[] packet, Connection connection);
	}
}
