/*
 * Checks a connection's keep-alive state and records keep-alives received on it.
 */
namespace Telvonex.Remoting.Private.Connections.Private 
{
    interface IKeepAliveService
    {
        void CheckKeepAlive(Connection connection);
        void ReceivedKeepAliveOn(Connection connection);
    }
}
