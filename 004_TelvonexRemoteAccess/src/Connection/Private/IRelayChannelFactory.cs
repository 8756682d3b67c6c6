/*
 * Wraps a serial number, a data stream and a control channel into a new relay data channel.
 */
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface IRelayChannelFactory
    {
        IDataRelayChannel CreateChannel(DeviceSerialNumber serialnumber, IStreamWrapper dataStream, IControlChannel controlChannel);
    }
}
