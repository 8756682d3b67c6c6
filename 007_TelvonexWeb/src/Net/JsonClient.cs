/*
 * Sends requests with JSON bodies and turns the JSON string responses into typed objects. Calls
 * without credentials go to IWebTaskClient, and calls with credentials go to IAuthorizedWebClient,
 * which signs them. Every method appends a Content-Type header to the caller's collection. Request
 * content is serialized with Newtonsoft.Json into a plain RequestData. Each response string passes
 * through DeserializeResponseAsync, which turns JSON parse failures into
 * TelvonexWebProtocolException.
 */
namespace Telvonex.Web.Net 
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Web.OAuth;
    using Newtonsoft.Json;

    internal class JsonClient : IJsonClient
    {
        public JsonClient(IWebTaskClient webClient, IAuthorizedWebClient authorizedWebClient)
        {
            this.webClient = webClient;
            this.authorizedWebClient = authorizedWebClient;
        }

        public Task<T> PostAsync<TRequest, T>(RequestData<TRequest> requestData, Uri endpoint, TimeSpan httpTimeout, CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));
            // The header must be added before Convert, which passes this same header collection on
            // rather than a copy.
            AddJsonHeader(requestData.RequestHeaders);

            // The web call starts here rather than inside the lambda. A throw before the task is
            // returned therefore escapes PostAsync directly instead of faulting the returned task.
            var request = webClient.PostStringAsync(Convert(requestData, endpoint), ct, httpTimeout);
            return DeserializeResponseAsync<T>(() => request);
        }

        public Task<T> PostAsync<TRequest, T>(RequestData<TRequest> requestData, Uri endpoint, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));
            Parameter.RequiresNotNull(credentials, nameof(credentials));
            AddJsonHeader(requestData.RequestHeaders);

            // As with the unsigned POST, the signed call starts before DeserializeResponseAsync,
            // so a rejected Authorization precondition is thrown from this method itself.
            var request = authorizedWebClient.PostStringAsync(Convert(requestData, endpoint), credentials, ct, httpTimeout);
            return DeserializeResponseAsync<T>(() => request);
        }

        public Task<T> PutAsync<TRequest, T>(RequestData<TRequest> requestData, Uri endpoint, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));
            Parameter.RequiresNotNull(credentials, nameof(credentials));
            AddJsonHeader(requestData.RequestHeaders);

            var request = authorizedWebClient.PutAsync(Convert(requestData, endpoint), credentials, ct, httpTimeout);
            return DeserializeResponseAsync<T>(() => request);
        }

        public Task<T> GetAsync<T>(Uri url, ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(headers, nameof(headers));
            AddJsonHeader(headers);

            // The call is made inside the lambda, so any synchronous throw from GetAsync becomes a
            // faulted task rather than escaping this method.
            return DeserializeResponseAsync<T>(() => webClient.GetAsync(url, headers, ct, httpTimeout));
        }

        public Task<T> GetAsync<T>(Uri url, TokenCredentials credentials, ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(headers, nameof(headers));
            Parameter.RequiresNotNull(credentials, nameof(credentials));
            AddJsonHeader(headers);

            return DeserializeResponseAsync<T>(() => authorizedWebClient.GetAsync(url, credentials, headers, ct, httpTimeout));
        }

        
        private static void AddJsonHeader(ICollection<RequestHeader> headers)
        {
            // GET requests get this header too, even though they send no body.
            headers.Add(new RequestHeader("Content-Type", "application/json"));
        }

        private static RequestData Convert<T>(RequestData<T> request, Uri endpoint)
            where T : class
        {
            // A null Content serializes to the JSON text "null".
            return new RequestData(endpoint, request.RequestHeaders, JsonConvert.SerializeObject(request.Content));
        }

        private static async Task<T> DeserializeResponseAsync<T>(Func<Task<string>> request)
        {
            try
            {
                var response = await request();
                // A JSON body of null yields default(T) rather than an exception.
                return JsonConvert.DeserializeObject<T>(response);
            }
            catch(JsonException e)
            {
                throw new TelvonexWebProtocolException("Unable to deserialize json response", e);
            }
        }

        private readonly IWebTaskClient          webClient;
        private readonly IAuthorizedWebClient    authorizedWebClient;
    }
}
