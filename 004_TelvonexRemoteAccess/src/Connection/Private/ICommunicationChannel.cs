/*
 * Declares a disposable channel, tied to one device serial number, that pumps data to and from a
 * client stream in either direction and can also send whole byte messages.
 */
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal interface ICommunicationChannel : IDisposable
    {
        DeviceSerialNumber DeviceSerialNumber { get; }
        bool HasFaulted { get; }
        void Close();
        Task ReadToStreamAsync(IStreamWrapper clientStream, CancellationToken ct);
        Task WriteFromStreamAsync(IStreamWrapper clientStream, CancellationToken ct);
        Task SendMessageAsync(byte[] message, CancellationToken ct);
    }
}
