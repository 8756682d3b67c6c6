/*
 * Sends JSON requests and turns JSON responses into typed objects. Calls without credentials use
 * the plain web client, and calls that carry TokenCredentials use the authorized client. Every
 * public method checks its arguments and adds a JSON Content-Type header to the caller's header
 * collection unless one is already there. For POST and PUT it also serializes the request content
 * into a plain RequestData aimed at the given endpoint. Methods returning Task<T> pass the
 * response string through DeserializeResponseAsync, which logs it and wraps JSON failures, while
 * methods returning plain Task hand back the client's task and ignore the body.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Web.OAuth;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.Net.Private
{
    internal class JsonClient : IJsonClient
    {
        /// <summary>
        /// Used only by the overloads that take no credentials: the encoding-aware POST and the
        /// first GET.
        /// </summary>
        private readonly IWebTaskClient webClient;
        /// <summary>
        /// Used by every overload that takes TokenCredentials; the credentials are passed through
        /// as given.
        /// </summary>
        private readonly IAuthorizedWebClient authorizedWebClient;

        public JsonClient(IWebTaskClient webClient, IAuthorizedWebClient authorizedWebClient)
        {
            this.webClient = webClient;
            this.authorizedWebClient = authorizedWebClient;
        }

        /// <summary>
        /// None of these methods is async, so the argument checks throw straight to the caller
        /// instead of faulting the returned task.
        /// </summary>
        public Task<T> PostAsync<TRequest, T>(RequestData<TRequest> requestData,
                                              Uri endpoint,
                                              TimeSpan httpTimeout,
                                              CancellationToken ct,
                                              Encoding encoding)
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));

            // This adds to the caller's own collection, so the header stays there after the call;
            // calling again with the same collection adds nothing because the name check finds it.
            AddJsonHeader(requestData.RequestHeaders);
            // The request is started here, before deserialization is set up, so the lambda below
            // only hands over the already running task.
            var request = webClient.PostStringAsync(Convert(requestData, endpoint),
                                                    ct,
                                                    httpTimeout,
                                                    encoding);
            return DeserializeResponseAsync<T>(() => request);
        }

        public Task<T> PostAsync<TRequest, T>(RequestData<TRequest> requestData,
                                              Uri endpoint,
                                              TokenCredentials credentials,
                                              TimeSpan httpTimeout,
                                              CancellationToken ct)
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            AddJsonHeader(requestData.RequestHeaders);
            var request = authorizedWebClient.PostStringAsync(Convert(requestData, endpoint),
                                                              credentials,
                                                              ct,
                                                              httpTimeout);
            return DeserializeResponseAsync<T>(() => request);
        }

        /// <summary>
        /// The server's reply string is dropped: the client's Task&lt;string&gt; is returned as a
        /// plain Task, so a body that isn't valid JSON does not make this fail.
        /// </summary>
        public Task PostAsync<TRequest>(RequestData<TRequest> requestData,
                                        Uri endpoint,
                                        TokenCredentials credentials,
                                        TimeSpan httpTimeout,
                                        CancellationToken ct)
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            AddJsonHeader(requestData.RequestHeaders);
            var request = authorizedWebClient.PostStringAsync(Convert(requestData, endpoint),
                                                              credentials,
                                                              ct,
                                                              httpTimeout);
            return request;
        }

        public Task<T> PutAsync<TRequest, T>(RequestData<TRequest> requestData,
                                             Uri endpoint,
                                             TokenCredentials credentials,
                                             TimeSpan httpTimeout,
                                             CancellationToken ct)
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            AddJsonHeader(requestData.RequestHeaders);
            // Same path as the POST with credentials, except that the authorized client's PUT is
            // called.
            var request = authorizedWebClient.PutAsync(Convert(requestData, endpoint),
                                                       credentials,
                                                       ct,
                                                       httpTimeout);
            return DeserializeResponseAsync<T>(() => request);
        }

        public Task PutAsync<TRequest>(RequestData<TRequest> requestData,
                                       Uri endpoint,
                                       TokenCredentials credentials,
                                       TimeSpan httpTimeout,
                                       CancellationToken ct)
            where TRequest : class
        {
            Parameter.RequiresNotNull(requestData, nameof(requestData));
            Parameter.RequiresNotNull(requestData.RequestHeaders, nameof(requestData.RequestHeaders));
            Parameter.RequiresNotNull(endpoint, nameof(endpoint));
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            AddJsonHeader(requestData.RequestHeaders);
            // As with the POST without a result, the response body is not read or parsed.
            return authorizedWebClient.PutAsync(Convert(requestData, endpoint), credentials, ct, httpTimeout);
        }

        public Task<T> GetAsync<T>(Uri url, ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(headers, nameof(headers));

            AddJsonHeader(headers);
            // The lambda is invoked right away inside DeserializeResponseAsync, before its first
            // await, so the GET starts during this call.
            return DeserializeResponseAsync<T>(() => webClient.GetAsync(url, headers, ct, httpTimeout));
        }

        public Task<T> GetAsync<T>(Uri url,
                                   TokenCredentials credentials,
                                   ICollection<RequestHeader> headers,
                                   TimeSpan httpTimeout,
                                   CancellationToken ct)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(headers, nameof(headers));
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            AddJsonHeader(headers);
            // Credentials go to the authorized client together with the headers, which now include
            // the JSON Content-Type.
            return DeserializeResponseAsync<T>(() => authorizedWebClient.GetAsync(url, credentials, headers, ct, httpTimeout));
        }

        /// <summary>
        /// The name check is exact and case-sensitive, so a header named "content-type" is not
        /// recognised and a second one is added; the collection must accept Add, which a read-only
        /// collection rejects with NotSupportedException.
        /// </summary>
        private static void AddJsonHeader(ICollection<RequestHeader> headers)
        {
            if (headers.Any(header => header.Name == "Content-Type"))
            {
                return;
            }

            headers.Add(new RequestHeader("Content-Type", "application/json"));
        }

        /// <summary>
        /// Serializes Content with Json.NET default settings, so null content becomes the text
        /// "null"; the new RequestData shares the same header collection, including the
        /// Content-Type header added earlier.
        /// </summary>
        private static RequestData Convert<T>(RequestData<T> request, Uri endpoint) where T : class
        {
            var serializedContent = JsonConvert.SerializeObject(request.Content);

            return new RequestData(endpoint, request.RequestHeaders, serializedContent);
        }

        /// <summary>
        /// The request is awaited outside the try, so network and protocol errors from the client
        /// pass through unchanged; only a JsonException from parsing is wrapped in
        /// TelvonexWebProtocolException, with the raw response text in the message.
        /// </summary>
        private static async Task<T> DeserializeResponseAsync<T>(Func<Task<string>> request)
        {
            string response = await request();
            // The whole response body is written to the debug log before parsing, whether or not
            // parsing succeeds.
            Log.Debug("DeserializeResponse: {0}", response);

            try
            {
                return JsonConvert.DeserializeObject<T>(response);
            }
            catch (JsonException e)
            {
                throw new TelvonexWebProtocolException("Unable to deserialize json response: " + response + "\n", e);
            }
        }
    }
}
