using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Certificates.Private;

namespace IxtaLin.Certificates
{
    /// <summary>
    /// API specification for certificates SOAP service
    /// </summary>
    public interface ICertificateClient
    {
        /// <summary>
        /// Creates or updates a <see cref="CertificateSet"/>.
        /// </summary>
        /// <param name="device">The Device.</param>
        /// <param name="certSetName">The name of the cert set to use.</param>
        /// <param name="certSet">The certificate set.</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        Task SetCertSetAsync(BranenorDevice device, string certSetName, CertificateSet certSet, CancellationToken ct);

        /// <summary>
        /// Lists all certificate sets reported by the device.
        /// </summary>
        /// <param name="device">The Device.</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        Task<IReadOnlyList<string>> ListCertSetsAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Gets the <see cref="CertificateSet"/> with the specified name from the device.
        /// </summary>
        /// <param name="device">The Device.</param>
        /// <param name="certificateSetName">The name of the certificate set.</param>
        /// <param name="ct">Cancellation Token</param>
        /// <returns>A task</returns>
        Task<CertificateSet> GetCertSetAsync(BranenorDevice device, string certificateSetName, CancellationToken ct);
    }
}
