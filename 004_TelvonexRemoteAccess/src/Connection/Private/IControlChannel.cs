/*
 * Describes a disposable control channel. It exposes its control stream, allocation result,
 * credentials and STUN server endpoint, checks whether a serial number is in use, and opens data
 * streams. The backup service disposes it after disposing its data stream.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface IControlChannel : IDisposable
    {
        IStreamWrapper ControlStream { get; }

        AllocationResult AllocationResult { get; }

        NetworkCredential ControlChannelCredentials { get; }

        IPEndPoint StunServer { get; }

        Task<bool> IsSerialNumberInUseAsync(DeviceSerialNumber deviceSerialNumber, CancellationToken ct);

        Task<IStreamWrapper> ConnectDataChannelAsync(DeviceSerialNumber deviceSerialNumber, CancellationToken ct);
    }
}
