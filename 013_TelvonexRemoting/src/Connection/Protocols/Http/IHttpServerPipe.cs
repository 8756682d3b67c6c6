/*
 * Server-side pipe that is handed encrypted packets through ReceivedData.
 */
namespace Telvonex.Remoting.Connection.Protocols.Http
{
	internal interface IHttpServerPipe
	{
		void ReceivedData(byte[] encryptedPacket);
	}
}
