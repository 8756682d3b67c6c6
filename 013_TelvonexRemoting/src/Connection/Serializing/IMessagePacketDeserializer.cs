/*
 * Turns a raw packet into a Message, using a DataContext.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.Serializing
{
	internal interface IMessagePacketDeserializer
	{
		Message Deserialize(byte[] packet, DataContext context);
	}
}
