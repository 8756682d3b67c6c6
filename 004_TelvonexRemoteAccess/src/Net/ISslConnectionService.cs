/*
 * Wraps an existing stream in an SslStream, either as client, given an application certificate and
 * a device certificate, or as server, given a server certificate and a client fingerprint.
 */
using Telvonex.RemoteAccess.Connection;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Net
{
    internal interface ISslConnectionService
    {
        Task<SslStream> CreateClientSslStreamAsync(Stream innerStream, X509Certificate2 applicationCertificate, DeviceCertificate deviceCertificate, CancellationToken ct);

        Task<SslStream> CreateServerSslStreamAsync(Stream innerStream, X509Certificate2 serverCertificate, string clientFingerprint, CancellationToken ct);
    }
}
