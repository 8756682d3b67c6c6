using System.Security.Cryptography.X509Certificates;
using Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Certificate;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection;

/// <summary>
/// Port and client certificate for the legacy client, plus notice of certificate renewal.
/// </summary>
[PublicAPI]
public interface INatsConnectionSettingsProvider
{
    public int Port { get; }

    /// <returns>Returns a client certificate that contains a leaf certificate and all it's parent certificates.</returns>
    Task<X509Certificate2> GetClientCertificateAsync(CancellationToken ct);

    /// <summary>
    /// Raised when NotifyClientCertificateRenewedListeners is called with a renewed certificate.
    /// </summary>
    event EventHandler<ClientCertificateRenewedEventArgs> ClientCertificateRenewed;

    void NotifyClientCertificateRenewedListeners(X509Certificate2 certificate);
}
