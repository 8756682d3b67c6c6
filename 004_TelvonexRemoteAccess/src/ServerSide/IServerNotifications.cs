/*
 * Callbacks for connection events: a failure, and new or reused relay and peer-to-peer
 * connections.
 */
namespace Telvonex.RemoteAccess.ServerSide
{
    public interface IServerNotifications
    {
        void ConnectionFailed();

        void RelayConnection();

        void PeerToPeerConnection();

        void RelayConnectionReuse();

        void PeerToPeerConnectionReuse();
    }
}
