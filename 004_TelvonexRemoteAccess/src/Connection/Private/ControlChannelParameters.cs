/*
 * Carries what is produced while setting up a control channel, namely the connected control
 * stream, the device serial number, the TURN allocation, its credentials and the signal channel
 * info, from IceConnectionService to the control channel provider and later into the connect and
 * bind requests.
 */
using System.Net;
using Telvonex.Core.Logging;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal class ControlChannelParameters
    {
        public ControlChannelParameters(IStreamWrapper controlStream, DeviceSerialNumber deviceSerialNumber, AllocationResult allocationResult, NetworkCredential controlChannelCredentials, DeviceSignalChannelInfo deviceSignalChannelInfo)
        {
            ControlStream = controlStream;
            DeviceSerialNumber = deviceSerialNumber;
            AllocationResult = allocationResult;
            ControlChannelCredentials = controlChannelCredentials;
            DeviceSignalChannelInfo = deviceSignalChannelInfo;
        }

        public IStreamWrapper ControlStream { get; private set; }
        public DeviceSerialNumber DeviceSerialNumber { get; private set; }
        public AllocationResult AllocationResult { get; private set; }
        public NetworkCredential ControlChannelCredentials { get; private set; }
        public DeviceSignalChannelInfo DeviceSignalChannelInfo { get; private set; }
    }
}
