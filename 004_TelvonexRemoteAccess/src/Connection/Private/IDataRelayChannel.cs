/*
 * Extends a data channel with its device serial number and the control channel it belongs to, and
 * can try to obtain a peer-to-peer data channel using a STUN server endpoint.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Device;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface IDataRelayChannel : IDataChannel
    {
        DeviceSerialNumber DeviceSerialNumber { get; }

        IControlChannel ControlChannel { get; }

        Task<IDataChannel> TryGetPeerToPeerChannelAsync(DeviceSerialNumber serialNumber, IPEndPoint stunServer, CancellationToken ct);
    }
}
