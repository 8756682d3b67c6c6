/*
 * Keeps a thread-safe map from device serial number to a flag that says whether to use peer to
 * peer.
 */
using System.Collections.Concurrent;
using Telvonex.RemoteAccess.Device;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal class PeerToPeerStatus : IPeerToPeerStatus
    {
        private readonly ConcurrentDictionary<DeviceSerialNumber, bool> history;

        /// <summary>
        /// Constructor for <see cref="PeerToPeerStatus"/>
        /// </summary>
        public PeerToPeerStatus()
        {
            history = new ConcurrentDictionary<DeviceSerialNumber, bool>();
        }

        public bool ShouldUse(DeviceSerialNumber key)
        {
            bool value;

            // A device with no entry returns true, so peer to peer stays allowed until false is
            // stored for it.
            return !history.TryGetValue(key, out value) || value;
        }

        public void AddOrUpdateEntry(DeviceSerialNumber key, bool value)
        {
            // Last write wins: the new value replaces any stored value, whatever that value was.
            history.AddOrUpdate(key, value, (k, v) => value);
        }
    }
}
