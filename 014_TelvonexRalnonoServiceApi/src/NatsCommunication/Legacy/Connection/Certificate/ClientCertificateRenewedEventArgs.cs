/*
 * Carries a renewed client certificate and its thumbprint, which is read once at construction so
 * receivers can compare thumbprints before taking the certificate.
 */
using System.Security.Cryptography.X509Certificates;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;

public class ClientCertificateRenewedEventArgs : EventArgs
{
    private readonly X509Certificate2 clientCertificate;

    public ClientCertificateRenewedEventArgs(X509Certificate2 clientCertificate)
    {
        Thumbprint = clientCertificate.Thumbprint;
        this.clientCertificate = clientCertificate;
    }

    public string Thumbprint { get; }

    /// <summary>
    /// Each call builds a new certificate object from the stored one.
    /// </summary>
    public X509Certificate2 GetClientCertificate()
        => new(clientCertificate);
}
