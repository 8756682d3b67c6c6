using Telvonex.RemoteAccess.Device;

namespace Telvonex.RemoteAccess.Connection
{
    /// <summary>Service keeping track of peer to peer status of devices</summary>
    public interface IPeerToPeerStatusService
    {
        /// <summary>
        /// Checks if already established connection should use peer to peer
        /// </summary>
        /// <param name="serialNumber">Serial number of device forwarding to</param>
        /// <returns>true for peer to peer false for relay</returns>
        bool IsUsingPeerToPeer(DeviceSerialNumber serialNumber);
    }
}
