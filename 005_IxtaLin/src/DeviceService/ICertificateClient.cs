using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

namespace IxtaLin.DeviceService
{
    /// <summary>
    /// Interface for accessing certificate services for a device
    /// </summary>
    public interface ICertificateClient
    {
        /// <summary>
        /// Generate self-signed certificates, self-signed or from CSR
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="createCertificateRequest">CreateCertificateRequest</param>
        /// <param name="ct">CancellationToken</param>
        Task<CreateCertificateResponse> GenerateCertificatesAsync([NotNull] BranenorDevice device, CreateCertificateRequest createCertificateRequest, CancellationToken ct);

        /// <summary>
        /// Remove one or more certificates by ID
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="deleteCertificatesRequest">DeleteCertificatesRequest</param>
        /// <param name="ct">CancellationToken</param>
        Task DeleteCertificatesAsync([NotNull] BranenorDevice device, DeleteCertificatesRequest deleteCertificatesRequest, CancellationToken ct);

        /// <summary>
        /// Get certificate status
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="ct">CancellationToken</param>
        Task<GetCertificatesStatusResponse> GetCertificatesStatusAsync([NotNull] BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Enable in management interface
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="setCertificatesStatusRequest">SetCertificatesStatusRequest</param>
        /// <param name="ct">CancellationToken</param>
        Task SetCertificatesStatusAsync([NotNull] BranenorDevice device, SetCertificatesStatusRequest setCertificatesStatusRequest, CancellationToken ct);

        /// <summary>
        /// Get certificate information for all certificates stored in the device (exluding CA certificates)
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="ct">CancellationToken</param>
        Task<GetCertificatesResponse> GetCertificatesAsync([NotNull] BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Get certificate information for all certificates stored in the device (including CA certificates)
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="ct">CancellationToken</param>
        Task<GetCertificatesResponse> GetCACertificatesAsync([NotNull] BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Load one or more CA certificates
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="certificateId">Certificate identifier</param>
        /// <param name="certificate">X509 certificate</param>
        /// <param name="ct">CancellationToken</param>
        Task LoadCACertificatesAsync([NotNull] BranenorDevice device, string certificateId, X509Certificate2 certificate, CancellationToken ct);

        /// <summary>
        /// Load one or more certificates
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="certificateId">Certificate identifier</param>
        /// <param name="certificate">X509 certificate</param>
        /// <param name="ct">CancellationToken</param>
        Task LoadCertificatesAsync([NotNull] BranenorDevice device, string certificateId, X509Certificate2 certificate, CancellationToken ct);

        /// <summary>
        /// Load a certificate with a RSA/EC private key
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="certificateId">Certificate identifier</param>
        /// <param name="certificate">X509 certificate</param>
        /// <param name="ct">CancellationToken</param>
        Task LoadCertificateWithPrivateKeyAsync([NotNull] BranenorDevice device, string certificateId, X509Certificate2 certificate, CancellationToken ct);

        /// <summary>
        /// Enable IEEE 802.1x
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="version">EAPOL version</param>
        /// <param name="identity">Device identity in the network</param>
        /// <param name="certificateId">[EAP-TLS, EAP-TTLS, EAP-PEAP] Optional reference to server/CA certificate</param>
        /// <param name="clientCertificateId">[EAP-TLS] Reference to client certificate</param>
        /// <param name="ct">CancellationToken</param>
        Task EnableDot1XAsync([NotNull] BranenorDevice device, int version, string identity, string certificateId, string clientCertificateId, CancellationToken ct);

        /// <summary>
        /// Disable IEEE 802.1x
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="ct">CancellationToken</param>
        Task DisableDot1XAsync([NotNull] BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Get IEEE 802.1x configuration certificates
        /// </summary>
        /// <param name="device">Branenor device</param>
        /// <param name="ct">CancellationToken</param>
        Task<Dot1XConfigurationCertificates> TryGetDot1XConfigurationCertificatesAsync([NotNull] BranenorDevice device, CancellationToken ct);
    }
}
