/*
 * Declares a callback that receives a raw byte packet with its source connection.
 */
namespace Telvonex.Remoting.Private.Connections
{
	using Telvonex.Remoting.Private.Connections.Private;
	using System;

	internal interface IPacketReceiver
	{
		void ReceivedPacket(Byte[] packet, Connection connection);
	}
}
