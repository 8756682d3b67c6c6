/*
 * Carries the file paths of the client certificate, its key and an optional certificate authority,
 * which are copied unchanged into the NATS TLS options.
 */
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Configuration;

/// <summary>
///     Data structure representing contents of client certificate file.
/// </summary>
public class ClientTlsOptions
{
    public ClientTlsOptions(string certificateFilePath, string keyFilePath, [CanBeNull] string certificateAuthorityFilePath = null)
    {
        CertificateFilePath = certificateFilePath;
        KeyFilePath = keyFilePath;
        CertificateAuthorityFilePath = certificateAuthorityFilePath;
    }
    public string CertificateFilePath { get; }
    public string KeyFilePath { get; }
    /// <summary>
    /// When null, the server certificate is checked by the supplied validation callback instead of
    /// against a CA file.
    /// </summary>
    [CanBeNull]
    public string CertificateAuthorityFilePath { get; }
}
