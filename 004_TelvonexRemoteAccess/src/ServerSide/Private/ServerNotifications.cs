/*
 * Every notification is an empty method, so connection failures and relay or peer-to-peer events,
 * including reuse events, are accepted and ignored.
 */
namespace Telvonex.RemoteAccess.ServerSide.Private
{
    using Telvonex.Core.Logging;

    internal class ServerNotifications : IServerNotifications
    {
        public void ConnectionFailed()
        {
        }

        public void RelayConnection()
        {
        }

        public void PeerToPeerConnection()
        {
        }

        public void RelayConnectionReuse()
        {
        }

        public void PeerToPeerConnectionReuse()
        {
        }
    }
}
