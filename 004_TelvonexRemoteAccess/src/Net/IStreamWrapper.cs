/*
 * A disposable byte stream used for device traffic. ReadAsync and WriteAsync take a buffer, an
 * offset and a length, and ReadBytesAsync returns a byte array for a requested length. The two
 * Enable methods take certificates and report success as a bool.
 */
using Telvonex.RemoteAccess.Connection;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Net
{
    internal interface IStreamWrapper : IDisposable
    {
        Task<int> ReadAsync(byte[] buffer, int offset, int length, CancellationToken ct);

        Task<byte[]> ReadBytesAsync(int messageLength, CancellationToken ct);

        Task WriteAsync(byte[] buffer, int offset, int length, CancellationToken ct);

        /// <summary>
        /// Closes connection
        /// </summary>
        void Close();

        Task<bool> EnableClientSslAsync(X509Certificate2 applicationCertificate, DeviceCertificate deviceCertificate, CancellationToken ct);

        Task<bool> EnableServerSslAsync(X509Certificate2 applicationCertificate, string clientFingerprint, CancellationToken ct);
    }
}
