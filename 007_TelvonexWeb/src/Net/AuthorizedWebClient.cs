/*
 * Adds a signed Authorization header to GET, POST and PUT requests and then hands them to the
 * wrapped IWebTaskClient. Each public method checks its arguments and rejects a header collection
 * that already holds an Authorization header. It then asks the signing service for a signing
 * request built from the HTTP method, URL and credentials, and appends the resulting header before
 * delegating. The caller's header collection is changed in place, so a collection reused for a
 * second call trips the Requires check.
 */
namespace Telvonex.Web.Net 
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Web.OAuth;
    using Telvonex.Web.OAuth.Private;

    internal class AuthorizedWebClient : IAuthorizedWebClient
    {
        public AuthorizedWebClient(ISigningService signingService, IWebTaskClient webClient)
        {
            this.signingService = signingService;
            this.webClient = webClient;
        }

        public Task<string> GetAsync(Uri url, TokenCredentials credentials, ICollection<RequestHeader> headers, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(credentials, nameof(credentials));
            // Signing must supply the only Authorization header, so one the caller added counts as
            // a precondition failure rather than being overwritten.
            Parameter.Requires(!ContainsAuthorizationHeader(headers));

            // The header is added before delegating because the inner client only sends the
            // headers it is given.
            AddAuthorizationHeader(headers, HttpMethod.Get, url, credentials);
            return webClient.GetAsync(url, headers, ct, httpTimeout);
        }

        public Task<string> PostStringAsync(RequestData requestData, TokenCredentials credentials, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(requestData.RequestUrl, nameof(requestData.RequestUrl));
            Parameter.Requires(!ContainsAuthorizationHeader(requestData.RequestHeaders));

            AddAuthorizationHeader(requestData.RequestHeaders, HttpMethod.Post, requestData.RequestUrl, credentials);
            return webClient.PostStringAsync(requestData, ct, httpTimeout);
        }

        public Task<string> PutAsync(RequestData requestData, TokenCredentials credentials, CancellationToken ct, TimeSpan? httpTimeout = null)
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(requestData.RequestUrl, nameof(requestData.RequestUrl));
            Parameter.Requires(!ContainsAuthorizationHeader(requestData.RequestHeaders));

            AddAuthorizationHeader(requestData.RequestHeaders, HttpMethod.Put, requestData.RequestUrl, credentials);
            return webClient.PutAsync(requestData, ct, httpTimeout);
        }

        private static bool ContainsAuthorizationHeader(IEnumerable<RequestHeader> headers)
        {
            // The name comparison is exact and case-sensitive, so a header named "authorization"
            // is not detected here.
            return headers.Any(x => x.Name == "Authorization");
        }

        private void AddAuthorizationHeader(ICollection<RequestHeader> headers, HttpMethod method, Uri endpoint, TokenCredentials credentials)
        {
            // The signer receives both the client credentials nested inside credentials and the
            // credentials object itself, along with the method and full URL.
            var signing = signingService.CreateSigningRequest(method, endpoint, credentials.ClientCredentials, credentials);
            headers.Add(new RequestHeader("Authorization", signing.GetAuthorizationHeader()));
        }

        private readonly ISigningService        signingService;
        private readonly IWebTaskClient         webClient;
    }
}
