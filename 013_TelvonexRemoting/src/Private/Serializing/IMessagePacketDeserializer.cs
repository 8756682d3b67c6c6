/*
 * Turns a raw byte packet into a Message using a DataContext.
 */
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Serializing
{
    interface IMessagePacketDeserializer
    {
        Message Deserialize(byte[] packet, DataContext context);
    }
}
