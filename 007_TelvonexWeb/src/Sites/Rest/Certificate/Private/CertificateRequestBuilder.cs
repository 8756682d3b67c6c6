/*
 * Builds Request objects for the certificate resource of one device on a site. All three verbs
 * share one path, made from the site id and serial number. Only the POST request carries a body,
 * which is the serial number and public key serialized through IJsonSerializer.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.Web.Sites.Rest.Common.UriHelper;
using Telvonex.Web.Sites.Rest.Common.Serializer;

namespace Telvonex.Web.Sites.Rest.Certificate.Private
{
    internal class CertificateRequestBuilder : ICertificateRequestBuilder
    {
        private readonly IUriHelper uriHelper;
        private readonly IJsonSerializer jsonSerializer;

        public CertificateRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer)
        {
            this.uriHelper = uriHelper;
            this.jsonSerializer = jsonSerializer;
        }

        public Request BuildGetCertificateRequest(long siteId, string serialNumber)
        {
            Parameter.Requires(siteId > 0);
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            var uri = BuildUriResourcePath(siteId, serialNumber);
            // A null payload marks the request as having no body.
            return new Request(uri, null);
        }

        public Request BuildPostCertificateRequest(long siteId, string serialNumber, string publicKey)
        {
            Parameter.Requires(siteId > 0);
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
            Parameter.RequiresNotNullOrWhiteSpace(publicKey);

            var uri = BuildUriResourcePath(siteId, serialNumber);
            // The body is built from PostCertificateDto, which has no JsonProperty attributes,
            // rather than from CertificateDto.
            var payload = this.jsonSerializer.SerializeObject(new PostCertificateDto
            {
                SerialNumber = serialNumber,
                PublicKey = publicKey
            });

            return new Request(uri, payload);
        }

        public Request BuildDeleteCertificateRequest(long siteId, string serialNumber)
        {
            Parameter.Requires(siteId > 0);
            Parameter.RequiresNotNullOrWhiteSpace(serialNumber);

            var uri = BuildUriResourcePath(siteId, serialNumber);
            return new Request(uri, null);
        }

        /// <summary>
        /// The site id is formatted with the invariant culture, so the digits do not depend on the
        /// current locale. For example, siteId 42 and serial "AB1" fill the template as
        /// /sites/42/devices/AB1/certificate. Both values go to the helper as separate arguments.
        /// </summary>
        private Uri BuildUriResourcePath(long siteId, string serialNumber)
        {
            return this.uriHelper.BuildEncodedUrl(
                "/sites/{0}/devices/{1}/certificate",
                siteId.ToString(CultureInfo.InvariantCulture),
                serialNumber);
        }
    }

    /// <summary>
    /// Plain holder for the POST body. It has no Required attributes, so its fields are not checked
    /// during serialization.
    /// </summary>
    internal class PostCertificateDto
    {
        public string SerialNumber { get; set; }

        public string PublicKey { get; set; }
    }
}
