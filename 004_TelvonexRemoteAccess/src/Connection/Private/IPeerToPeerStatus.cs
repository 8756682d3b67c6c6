/*
 * Stores a peer-to-peer flag for each device serial number and reads it back; marked
 * SingleInstance.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.RemoteAccess.Device;

namespace Telvonex.RemoteAccess.Connection.Private
{
    [SingleInstance]
    internal interface IPeerToPeerStatus
    {
        bool ShouldUse(DeviceSerialNumber key);

        void AddOrUpdateEntry(DeviceSerialNumber key, bool value);
    }
}
