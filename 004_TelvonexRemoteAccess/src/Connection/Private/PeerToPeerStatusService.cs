using Telvonex.RemoteAccess.Device;

namespace Telvonex.RemoteAccess.Connection.Private
{
    /// <summary>
    /// Entry point for checking peer to peer status and history
    /// </summary>
    internal class PeerToPeerStatusService : IPeerToPeerStatusService
    {
        private readonly IPeerToPeerStatus peerToPeerStatus;

        /// <summary>
        /// Constructor for <see cref="PeerToPeerStatusService"/>
        /// </summary>
        /// <param name="peerToPeerStatus">Keeps track if a specific device should attempt peer to peer if prior attempt has failed</param>
        public PeerToPeerStatusService(IPeerToPeerStatus peerToPeerStatus)
        {
            this.peerToPeerStatus = peerToPeerStatus;
        }

        /// <summary>
        /// With PeerToPeerStatus behind it, a device that has never been recorded reports true,
        /// meaning peer to peer rather than relay.
        /// </summary>
        public bool IsUsingPeerToPeer(DeviceSerialNumber serialNumber)
        {
            return peerToPeerStatus.ShouldUse(serialNumber);
        }
    }
}
