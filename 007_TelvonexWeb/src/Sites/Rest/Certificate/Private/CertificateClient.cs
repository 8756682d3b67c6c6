/*
 * Gets, saves and deletes the certificate of one device on a site. Each method checks its
 * arguments, has the request builder produce a Request with the URI and any body, and passes it to
 * the request client with the caller's token credentials. The task is returned without awaiting
 * it. Get and save parse the reply as a CertificateDto. Delete returns a plain Response.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Web.Sites.Rest.Common.Client;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.Certificate.Private
{
    internal class CertificateClient : ICertificateClient
    {
        private readonly ICertificateRequestBuilder certificateRequestBuilder;
        private readonly IRequestRestClient requestRestClient;

        public CertificateClient(ICertificateRequestBuilder certificateRequestBuilder, IRequestRestClient requestRestClient)
        {
            this.certificateRequestBuilder = certificateRequestBuilder;
            this.requestRestClient = requestRestClient;
        }

        public Task<Response<CertificateDto>> GetCertificateAsync(
            long siteId,
            string serialNumber,
            TokenCredentials credentials,
            CancellationToken ct)
        {
            // The builder repeats these checks, but running them here rejects a non-positive site
            // id, a blank serial number or null credentials before any request is built.
            Parameter.Requires(siteId > 0);
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNull(credentials);

            var request = this.certificateRequestBuilder.BuildGetCertificateRequest(siteId, serialNumber);
            return this.requestRestClient.SendAndParseGetRequestAsync<CertificateDto>(request, credentials, ct);
        }

        public Task<Response<CertificateDto>> SaveCertificateAsync(
            long siteId,
            string serialNumber,
            string publicKey,
            TokenCredentials credentials,
            CancellationToken ct)
        {
            Parameter.Requires(siteId > 0);
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(publicKey);
            Parameter.RequiresNotNull(credentials);

            // Save sends a POST to the same per-device path that get and delete use. Its JSON body
            // holds both the serial number and the public key, so the serial number appears in the
            // path and again in the body.
            var request = this.certificateRequestBuilder.BuildPostCertificateRequest(siteId, serialNumber, publicKey);
            return this.requestRestClient.SendAndParsePostRequestAsync<CertificateDto>(request, credentials, ct);
        }

        public Task<Response> DeleteCertificateAsync(
            long siteId,
            string serialNumber,
            TokenCredentials credentials,
            CancellationToken ct)
        {
            Parameter.Requires(siteId > 0);
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNull(credentials);

            var request = this.certificateRequestBuilder.BuildDeleteCertificateRequest(siteId, serialNumber);
            // Delete uses the send-only call, so nothing in the reply is parsed into a
            // CertificateDto.
            return this.requestRestClient.SendDeleteRequestAsync(request, credentials, ct);
        }
    }
}
