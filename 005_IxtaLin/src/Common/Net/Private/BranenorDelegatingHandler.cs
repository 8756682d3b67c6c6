namespace IxtaLin.Common.Net.Private
{
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Security;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;
    using IxtaLin.Cgi.Private;

    /// <summary>
    /// Sends a request and answers the device's first 401 challenge (Digest when offered, else
    /// Basic) with the credentials that the request factory stored on the request; a 401 to a
    /// request that already carried credentials is returned as it is.
    /// </summary>
    internal class BranenorDelegatingHandler : DelegatingHandler
    {
        internal static readonly HttpRequestOptionsKey<NetworkCredential> CredentialsKey = new HttpRequestOptionsKey<NetworkCredential>(BranenorHttpRequestOptionsKeys.Credentials);
        internal static readonly HttpRequestOptionsKey<IHttpsValidationService> HttpsValidationServiceKey = new HttpRequestOptionsKey<IHttpsValidationService>(BranenorHttpRequestOptionsKeys.HttpsValidationService);

        public BranenorDelegatingHandler()
        {
        }

        public BranenorDelegatingHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

            if (response.StatusCode != HttpStatusCode.Unauthorized || request.Headers.Authorization != null
                || !request.Options.TryGetValue(CredentialsKey, out NetworkCredential credentials) || credentials == null)
            {
                return response;
            }

            AuthenticationHeaderValue authorization = AuthorizationHeaderValue.CreateAuthorizationHeader(response, credentials);
            if (authorization == null)
            {
                return response;
            }

            response.Dispose();
            request.Headers.Authorization = authorization;
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Certificate check for the primary handler: asks the validation service stored on the
        /// request, else accepts only certificates without policy errors.
        /// </summary>
        internal static bool ValidateServerCertificate(HttpRequestMessage request, X509Certificate2 certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            if (request.Options.TryGetValue(HttpsValidationServiceKey, out IHttpsValidationService service) && service != null)
            {
                return service.ValidateCertificate(request, certificate, chain, sslPolicyErrors);
            }

            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// The primary handler of the library's HTTP clients (no redirects, two connections per server).
        /// </summary>
        internal static HttpClientHandler CreatePrimaryHandler(HttpClientHandler handler = null)
        {
            handler = handler ?? new HttpClientHandler { AllowAutoRedirect = false, MaxConnectionsPerServer = 2 };
            handler.ServerCertificateCustomValidationCallback = ValidateServerCertificate;
            return handler;
        }
    }
}
