/*
 * Signs each GET, POST or PUT with the given token credentials and passes it on to the web task
 * client. Every public method first requires that no Authorization header is present.
 * AddAuthorizationHeader then asks the signing service for a signature over the HTTP method, URL
 * and credentials and appends it to the caller's own header collection before the call is
 * delegated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Web.OAuth;
using JetBrains.Annotations;

namespace Telvonex.Web.Net.Private
{
    [UsedImplicitly]
    internal class AuthorizedWebClient : IAuthorizedWebClient
    {
        private const string AuthorizationHeaderName = "Authorization";
        private readonly ISigningService signingService;
        private readonly IWebTaskClient webClient;

        public AuthorizedWebClient(
            [NotNull] ISigningService signingService, 
            [NotNull] IWebTaskClient webClient)
        {
            this.signingService = signingService;
            this.webClient = webClient;
        }

        public Task<string> GetAsync(Uri url, 
            [NotNull] TokenCredentials credentials, 
            ICollection<RequestHeader> headers,
            CancellationToken ct, 
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(url);
            Parameter.RequiresNotNull(credentials);
            // The signed header is added to the passed collection itself, so reusing that
            // collection for a second call fails this check.
            Parameter.Requires(!ContainsAuthorizationHeader(headers));

            AddAuthorizationHeader(headers, HttpMethod.Get, url, credentials);

            return webClient.GetAsync(url, headers, ct, httpTimeout);
        }

        public Task<string> PostStringAsync(
            [NotNull] RequestData requestData,
            [NotNull] TokenCredentials credentials, 
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(requestData);
            Parameter.RequiresNotNull(requestData.RequestHeaders);
            Parameter.RequiresNotNull(requestData.RequestUrl);
            Parameter.Requires(!ContainsAuthorizationHeader(requestData.RequestHeaders));


            AddAuthorizationHeader(requestData.RequestHeaders, HttpMethod.Post, requestData.RequestUrl, credentials);

            return webClient.PostStringAsync(requestData, ct, httpTimeout);
        }

        public Task<string> PutAsync(
            [NotNull] RequestData requestData,
            [NotNull] TokenCredentials credentials,
            CancellationToken ct,
            TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(requestData);
            Parameter.RequiresNotNull(requestData.RequestHeaders);
            Parameter.RequiresNotNull(requestData.RequestUrl);
            Parameter.Requires(!ContainsAuthorizationHeader(requestData.RequestHeaders));

            AddAuthorizationHeader(requestData.RequestHeaders, HttpMethod.Put, requestData.RequestUrl, credentials);

            return webClient.PutAsync(requestData, ct, httpTimeout);
        }

        /// <summary>
        /// The name match is exact and case-sensitive, so only a header spelled "Authorization" is
        /// detected.
        /// </summary>
        private static bool ContainsAuthorizationHeader(IEnumerable<RequestHeader> headers)
        {
            return headers.Any(x => x.Name == AuthorizationHeaderName);
        }

        /// <summary>
        /// The signature is computed over the method and URL, so each caller passes the verb and
        /// URL it actually sends. The credentials object is passed both whole and through its
        /// ClientCredentials property.
        /// </summary>
        private void AddAuthorizationHeader(
            ICollection<RequestHeader> headers, 
            HttpMethod method, 
            Uri endpoint, 
            TokenCredentials credentials)
        {
            var signature = signingService.CreateSigningRequest(method, endpoint, credentials.ClientCredentials, credentials);
            headers.Add(new RequestHeader(AuthorizationHeaderName, signature.GetAuthorizationHeader()));
        }
    }
}
