/*
 * Keep-alive tracking per Connection: one call checks it, the other records a keep-alive received
 * on it.
 */
namespace Telvonex.Remoting.Connection.Connections.Private
{
	internal interface IKeepAliveService
	{
		void CheckKeepAlive(Connection connection);
		void ReceivedKeepAliveOn(Connection connection);
	}
}
