/*
 * Sends REST requests over one HttpClient, which is created in the constructor and disposed with
 * this object. Each verb method builds an HttpRequestMessage. The message gets an Authorization
 * header computed from the verb, the request and the token credentials, and a User-Agent taken
 * from configuration. For POST and PUT, a non-empty payload is attached as UTF-8 JSON. Each method
 * then logs a trace line and returns the raw HttpResponseMessage without looking at its status.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Web.Net;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.Common.Client.Private
{
    [SingleInstance]
    internal class RestClient : IRestClient, IDisposable
    {
        private const string MediaType = "application/json";
        /// <summary>
        /// Reused for every request this instance sends, until Dispose is called.
        /// </summary>
        private readonly HttpClient client;
        private readonly IWebUserAgentConfiguration webUserAgentConfiguration;
        private readonly IAuthorizationHeaderService authorizationHeaderService;

        public RestClient(IWebUserAgentConfiguration webUserAgentConfiguration, IAuthorizationHeaderService authorizationHeaderService)
        {
            this.client = new HttpClient();

            this.webUserAgentConfiguration = webUserAgentConfiguration;
            this.authorizationHeaderService = authorizationHeaderService;
        }

        public async Task<HttpResponseMessage> PostAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct)
        {
            // The await sits inside the using block, so the request message is disposed only after
            // SendAsync has finished. Returning the task without awaiting it would dispose the
            // message while it may still be in use.
            using (var requestMessage = CreateRequestMessage(HttpMethod.Post, request, tokenCredentials))
            {
                // A null or empty payload sends the POST with no content and therefore no
                // Content-Type header.
                if (!string.IsNullOrEmpty(request.Payload))
                {
                    requestMessage.Content = new StringContent(request.Payload, Encoding.UTF8, MediaType);
                }

                Log.Trace("POST: Uri: {0} Data: {1}", requestMessage.RequestUri, requestMessage.Content);
                return await client.SendAsync(requestMessage, ct);
            }
        }

        public async Task<HttpResponseMessage> PutAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct)
        {
            using (var requestMessage = CreateRequestMessage(HttpMethod.Put, request, tokenCredentials))
            {
                // Same rule as POST: a PUT without a payload goes out with no body.
                if (!string.IsNullOrEmpty(request.Payload))
                {
                    requestMessage.Content = new StringContent(request.Payload, Encoding.UTF8, MediaType);
                }

                Log.Trace("PUT: Uri: {0} Data: {1}", requestMessage.RequestUri, requestMessage.Content);
                return await client.SendAsync(requestMessage, ct);
            }
        }

        public async Task<HttpResponseMessage> GetAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct)
        {
            // GET and DELETE never attach content, even when the Request carries a payload.
            using (var requestMessage = CreateRequestMessage(HttpMethod.Get, request, tokenCredentials))
            {
                Log.Trace("GET: Uri: {0}", requestMessage.RequestUri);
                return await client.SendAsync(requestMessage, ct);
            }
        }

        public async Task<HttpResponseMessage> DeleteAsync(Request request, TokenCredentials tokenCredentials, CancellationToken ct)
        {
            using (var requestMessage = CreateRequestMessage(HttpMethod.Delete, request, tokenCredentials))
            {
                Log.Trace("DELETE: Uri: {0}", requestMessage.RequestUri);
                return await client.SendAsync(requestMessage, ct);
            }
        }

        public void Dispose()
        {
            this.client.Dispose();
        }

        private HttpRequestMessage CreateRequestMessage(HttpMethod method, Request request, TokenCredentials tokenCredentials)
        {
            // The Authorization value depends on the HTTP method and the request, so it is
            // computed for each message rather than set once on the shared client.
            var requestMessage = new HttpRequestMessage(method, request.Uri)
            {
                Headers = { { "Authorization", this.authorizationHeaderService.GetAuthorizationHeader(method, request, tokenCredentials) } }
            };

            // TryParseAdd returns false instead of throwing when the user-agent string cannot be
            // parsed. The result is discarded, so such a value is left off and the request is
            // still sent.
            _ = requestMessage.Headers.UserAgent.TryParseAdd(this.webUserAgentConfiguration.GetUserAgent());
            return requestMessage;
        }
    }
}
