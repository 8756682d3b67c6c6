/*
 * Declares the steps for reaching a device. GetControlChannelAsync opens a control channel for a
 * serial number, and the backup service opens its data stream through that channel.
 * GetPeerToPeerConnectionAsync builds a PeerToPeerChannel from a data stream and a server
 * endpoint.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Connection.Private;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;

namespace Telvonex.RemoteAccess.Connection
{
    internal interface IIceConnectionService
    {
        /// <summary>Setup control channel with stun server.</summary>
        Task<IControlChannel> GetControlChannelAsync(DeviceSerialNumber serialNumber, CancellationToken ct);

        Task<IStreamWrapper> GetDataChannelAsync(DeviceSerialNumber deviceSerialNumber, ControlChannelParameters parameters, CancellationToken ct);

        Task<PeerToPeerChannel> GetPeerToPeerConnectionAsync(DeviceSerialNumber serialNumber, IStreamWrapper dataStream, IPEndPoint server, CancellationToken ct);
    }
}
