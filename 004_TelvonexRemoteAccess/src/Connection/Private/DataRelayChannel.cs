/*
 * Pairs a relayed data stream to one device with the control channel it was opened through, and
 * can try to get a peer-to-peer channel over that stream.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal class DataRelayChannel : IDataRelayChannel
    {
        private readonly IIceConnectionService iceConnectionService;

        public DataRelayChannel(IIceConnectionService iceConnectionService,DeviceSerialNumber deviceSerialNumber, IStreamWrapper dataStream, IControlChannel controlChannel)
        {
            this.iceConnectionService = iceConnectionService;
            ControlChannel = controlChannel;
            DeviceSerialNumber = deviceSerialNumber;
            DataStream = dataStream;
        }

        public DeviceSerialNumber DeviceSerialNumber { get; private set; }
        public IStreamWrapper DataStream { get; private set; }
        public IControlChannel ControlChannel { get; }

        public void Close()
        {
            // Disposes the control channel before closing the data stream; the data stream was
            // bound using the allocation that control channel holds.
            ControlChannel.Dispose();
            DataStream.Close();
        }

        public async Task<IDataChannel> TryGetPeerToPeerChannelAsync(DeviceSerialNumber serialNumber, IPEndPoint stunServer, CancellationToken ct)
        {
            Parameter.RequiresNotNull(stunServer, nameof(stunServer));
            // Hands the relayed data stream to IceConnectionService, which uses it together with
            // the STUN lookup result for the peer-to-peer attempt.
            return await iceConnectionService.GetPeerToPeerConnectionAsync(serialNumber, DataStream,stunServer, ct);
        }
    }
}
