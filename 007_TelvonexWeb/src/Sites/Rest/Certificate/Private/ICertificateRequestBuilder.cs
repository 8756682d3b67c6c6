/*
 * Builds GET, POST and DELETE certificate requests for a site id and serial number; only POST also
 * carries the public key.
 */
namespace Telvonex.Web.Sites.Rest.Certificate.Private
{
    internal interface ICertificateRequestBuilder
    {
        Request BuildGetCertificateRequest(long siteId, string serialNumber);

        Request BuildPostCertificateRequest(long siteId, string serialNumber, string publicKey);

        Request BuildDeleteCertificateRequest(long siteId, string serialNumber);
    }
}
