/*
 * Sends GET, POST and PUT JSON requests to a host supplied by the site resources service, and
 * retries once after asking that service for a new site resource. Each public method validates its
 * arguments and gives SendWithFallbacksAsync a lambda that sends one request to a given endpoint,
 * so the same request can be replayed against a host resolved again. The endpoint is rebuilt from
 * the current host and the relative resource path before each attempt. HandleServerErrorException
 * inspects server errors to decide whether a failure is final or worth the retry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Web.OAuth;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Telvonex.Web.Net.Private
{
    [UsedImplicitly]
    internal class AccwsJsonClient : IAccwsJsonClient
    {
        /// <summary>
        /// These values of the "ErrorCode" field in a server error body make the failure final
        /// instead of starting the retry.
        /// </summary>
        private const int ErrorCodeCouldNotCreateCredentials = 3;
        private const int ErrorCodeNoSignalServerAvaiable = 4;
        private readonly IJsonClient client;
        private readonly ISiteResourcesService siteResourcesService;

        public AccwsJsonClient(
            [NotNull] IJsonClient client,
            [NotNull] ISiteResourcesService siteResourcesService)
        {
            this.client = client;
            this.siteResourcesService = siteResourcesService;
        }

        public async Task<T> GetAsync<T>(
            string resourcePath,
            [NotNull] ICollection<RequestHeader> headers,
            TimeSpan httpTimeout,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(resourcePath);
            Parameter.RequiresNotNull(headers);

            // The header list is copied inside the lambda, so each attempt gets its own list.
            // Anything the inner client adds to it stays out of the caller's collection and out of
            // the retry.
            return await SendWithFallbacksAsync(resourcePath, endpoint => client.GetAsync<T>(endpoint, headers.ToList(), httpTimeout, ct), ct);
        }

        public async Task<T> GetAsync<T>(
            string resourcePath,
            [NotNull] TokenCredentials credentials,
            [NotNull] ICollection<RequestHeader> headers,
            TimeSpan httpTimeout,
            CancellationToken ct)
        {
            Parameter.RequiresNotNull(resourcePath);
            Parameter.RequiresNotNull(credentials);
            Parameter.RequiresNotNull(headers);

            return await SendWithFallbacksAsync(resourcePath, endpoint => client.GetAsync<T>(endpoint, credentials, headers.ToList(), httpTimeout, ct), ct);
        }

        public async Task<T> PostAsync<TRequest, T>(
            [NotNull] RequestData<TRequest> request,
            string resourcePath,
            TimeSpan httpTimeout,
            CancellationToken ct)
            where TRequest : class
        {
            Parameter.RequiresNotNull(request);
            Parameter.RequiresNotNull(request.RequestHeaders);
            Parameter.RequiresNotNull(resourcePath);

            // Each attempt builds a new RequestData with a copied header list but the same Content
            // object, for the same reason the GET overloads copy their headers.
            return await SendWithFallbacksAsync(resourcePath, endpoint => client.PostAsync<TRequest, T>(new RequestData<TRequest>(request.RequestHeaders.ToList(), request.Content), endpoint, httpTimeout, ct), ct);
        }

        public async Task<T> PostAsync<TRequest, T>(
            [NotNull] RequestData<TRequest> request, 
            string resourcePath, 
            [NotNull] TokenCredentials credentials,
            TimeSpan httpTimeout,
            CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(request);
            Parameter.RequiresNotNull(request.RequestHeaders);
            Parameter.RequiresNotNull(resourcePath);
            Parameter.RequiresNotNull(credentials);

            return await SendWithFallbacksAsync(resourcePath, endpoint => client.PostAsync<TRequest, T>(new RequestData<TRequest>(request.RequestHeaders.ToList(), request.Content), endpoint, credentials, httpTimeout, ct), ct);
        }

        public async Task<T> PutAsync<TRequest, T>(
            [NotNull] RequestData<TRequest> request,
            string resourcePath,
            [NotNull] TokenCredentials credentials,
            TimeSpan httpTimeout,
            CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(request);
            Parameter.RequiresNotNull(request.RequestHeaders);
            Parameter.RequiresNotNull(resourcePath);
            Parameter.RequiresNotNull(credentials);

            return await SendWithFallbacksAsync(resourcePath, endpoint => client.PutAsync<TRequest, T>(new RequestData<TRequest>(request.RequestHeaders.ToList(), request.Content), endpoint, credentials, httpTimeout, ct), ct);
        }

        /// <summary>
        /// Sends the request once. A ServerErrorException is rethrown when
        /// HandleServerErrorException returns an exception and swallowed when it returns null. A
        /// NoContactWebException is only logged. In both swallowed cases control falls through to a
        /// single retry whose failures reach the caller unchanged. Any other exception skips the
        /// retry.
        /// </summary>
        private async Task<T> SendWithFallbacksAsync<T>(string resourcePath, Func<Uri, Task<T>> jsonRequestTask, CancellationToken ct)
        {
            // Stays null when resolving the host itself fails, and the warning then logs the raw
            // resource path.
            Uri? uri = null;
            try
            {
                uri = await GetAccwsEndpointAsync(resourcePath, ct);
                return await jsonRequestTask(uri);
            }
            catch (ServerErrorException e)
            {
                var handledException = HandleServerErrorException(e);
                if(handledException != null)
                {
                    throw handledException;
                }
            }
            catch (NoContactWebException e)
            {
                Log.Warn("Request failed: {0}. {1}", uri?.AbsolutePath ?? resourcePath, e.Message);
            }

            Log.Warn("Retrying to connect");
            // Asks for a new site resource before the host is read again, so the retry's host can
            // differ from the one that just failed.
            await siteResourcesService.RequestNewSiteResourceAsync(ct);
            uri = await GetAccwsEndpointAsync(resourcePath, ct);
            return await jsonRequestTask(uri);
        }

        /// <summary>
        /// Returns the exception to throw, or null to request the retry. For example, a body of
        /// {"ErrorCode": 4} returns the original exception, {"ErrorCode": 7} returns null, and a
        /// body that is not valid JSON returns a protocol exception that wraps the parse error.
        /// </summary>
        private static TelvonexWebException? HandleServerErrorException(ServerErrorException serverErrorException)
        {
            try
            {
                var response = JObject.Parse(serverErrorException.ErrorMessageBody);
                var errorIdentifier = (int)response["ErrorCode"]!;
                switch (errorIdentifier)
                {
                    case ErrorCodeCouldNotCreateCredentials:
                        return serverErrorException;
                    case ErrorCodeNoSignalServerAvaiable:
                        return serverErrorException;

                    default:
                        return null;
                }
            }
            catch (JsonException e)
            {
                return new TelvonexWebProtocolException("Failed to parse error code: {0}", e);
            }
        }

        /// <summary>
        /// Joins the host and resourcePath by standard relative URI resolution. A host path ending
        /// in "/api/" plus "v1/items" keeps the "api" segment, but without the trailing slash that
        /// segment is replaced, and an absolute resourcePath ignores the host.
        /// </summary>
        private async Task<Uri> GetAccwsEndpointAsync(string resourcePath, CancellationToken ct)
        {
            var accWebServiceHost = await siteResourcesService.GetAccWebServiceHostAsync(ct);
            return new Uri(accWebServiceHost, resourcePath);
        }
    }
}
