/*
 * Disposable, packet-based channel that identifies itself by pipe ID and session ID. It exposes
 * the remote identity, host and certificate along with the local URI. It reads and writes whole
 * byte packets, including error packets that carry a description.
 */
using Telvonex.Remoting.Common;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Protocols
{
    interface IPipe : IDisposable
    {
        PipeId PipeId { get; }
        Id SessionId { get; }
        IIdentity RemoteIdentity { get; }
        string RemoteHost { get; }
        X509Certificate2 RemoteCertificate { get; }
        Uri LocalUri { get; }

        Task WritePacketAsync(byte[] packet, CancellationToken ct);
        Task WriteErrorPacketAsync(byte[] packet, string description, CancellationToken ct);
        Task<byte[]> ReadPacketAsync(CancellationToken ct);
        /// <summary>
        /// Two separate close calls exist: CloseWrite for the write side and Close for the pipe.
        /// </summary>
        void CloseWrite();
        void Close();
    }
}
