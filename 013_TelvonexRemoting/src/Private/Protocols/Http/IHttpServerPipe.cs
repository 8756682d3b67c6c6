/*
 * Feeds one received encrypted packet into a server-side HTTP pipe.
 */
namespace Telvonex.Remoting.Private.Protocols.Http 
{
    interface IHttpServerPipe
    {
        void ReceivedData(byte[] encryptedPacket); 
    }
}
