/*
 * Gets the certificate of a serial number on a site, saves one from a public key, or deletes it,
 * authorized by token credentials; get and save wrap a CertificateDto in their Response.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.Certificate
{
    public interface ICertificateClient
    {
        Task<Response<CertificateDto>> GetCertificateAsync(long siteId, string serialNumber, TokenCredentials credentials, CancellationToken ct);

        Task<Response<CertificateDto>> SaveCertificateAsync(long siteId, string serialNumber, string publicKey, TokenCredentials credentials, CancellationToken ct);

        Task<Response> DeleteCertificateAsync(long siteId, string serialNumber, TokenCredentials credentials, CancellationToken ct);
    }
}
