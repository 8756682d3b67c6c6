/*
 * Describes a disposable channel tied to one device serial number. It exposes a HasFaulted flag,
 * reads into or writes from a client stream, and sends raw messages or a port number
 * asynchronously.
 */
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace Telvonex.RemoteAccess.Connection
{
    internal interface ICommunicationChannel : IDisposable
    {
        DeviceSerialNumber DeviceSerialNumber { get; }

        bool HasFaulted { get; }

        /// <summary>
        /// Close connection.
        /// </summary>
        void Close();

        Task ReadToStreamAsync(ITcpClient tcpClient, IStreamWrapper clientStream, CancellationToken ct);

        Task WriteFromStreamAsync(IStreamWrapper clientStream, CancellationToken ct);

        Task SendMessageAsync(byte[] message, CancellationToken ct);

        Task SendPortAsync(int port, CancellationToken ct);
    }
}
