/*
 * Retries a JSON request against each web service host address in turn and returns the first
 * result that does not fail with ServerErrorException. Each public method checks its arguments and
 * wraps the matching IJsonClient call in a lambda that takes an endpoint. SendWithFallbacksAsync
 * rebuilds the URL for every host from the caller's path and query. Headers are copied with ToList
 * on every attempt because JsonClient and AuthorizedWebClient append Content-Type and
 * Authorization headers to whatever collection they receive. Without the copy, a second attempt
 * would carry the first attempt's headers and the Authorization check would reject it.
 */
namespace Telvonex.Web.Net 
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Web.OAuth;
    using Telvonex.Web.WebService;
    
    internal class HostNameFallbackJsonClient : IFallbackJsonClient
    {
        public HostNameFallbackJsonClient(IJsonClient client, ITelvonexWebServiceAddressesService hostNameService)
        {
            this.client = client;
            this.hostNameService = hostNameService;
        }

        public Task<T> GetAsync<T>(Uri url, ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(headers, nameof(headers));

            // ToList runs inside the lambda, so each host gets a fresh copy of the caller's
            // headers and the caller's collection is never changed.
            return SendWithFallbacksAsync<T>(url, endpoint => client.GetAsync<T>(endpoint, headers.ToList(), httpTimeout, ct));
        }

        public Task<T> GetAsync<T>(Uri url, TokenCredentials credentials, ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct)
        {
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(credentials, nameof(credentials));
            Parameter.RequiresNotNull(headers, nameof(headers));

            return SendWithFallbacksAsync<T>(url, endpoint => client.GetAsync<T>(endpoint, credentials, headers.ToList(), httpTimeout, ct));
        }

        public Task<T> PostAsync<TRequest, T>(RequestData<TRequest> request, Uri url, TimeSpan httpTimeout, CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(request, nameof(request));
            Parameter.RequiresNotNull(request.RequestHeaders, nameof(request.RequestHeaders));
            Parameter.RequiresNotNull(url, nameof(url));

            // Only the header list is copied; every attempt shares the same Content object, which
            // JsonClient serializes again for each host.
            return SendWithFallbacksAsync<T>(url, endpoint => client.PostAsync<TRequest, T>(new RequestData<TRequest>(request.RequestHeaders.ToList(), request.Content), endpoint, httpTimeout, ct));
        }

        public Task<T> PostAsync<TRequest, T>(RequestData<TRequest> request, Uri url, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(request, nameof(request));
            Parameter.RequiresNotNull(request.RequestHeaders, nameof(request.RequestHeaders));
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            // The credentials go with every attempt, so the request is signed again for each
            // host's URL.
            return SendWithFallbacksAsync<T>(url, endpoint => client.PostAsync<TRequest, T>(new RequestData<TRequest>(request.RequestHeaders.ToList(), request.Content), endpoint, credentials, httpTimeout, ct));
        }
        
        public Task<T> PutAsync<TRequest, T>(RequestData<TRequest> request, Uri url, TokenCredentials credentials, TimeSpan httpTimeout, CancellationToken ct) 
            where TRequest : class
        {
            Parameter.RequiresNotNull(request, nameof(request));
            Parameter.RequiresNotNull(request.RequestHeaders, nameof(request.RequestHeaders));
            Parameter.RequiresNotNull(url, nameof(url));
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            return SendWithFallbacksAsync<T>(url, endpoint => client.PutAsync<TRequest, T>(new RequestData<TRequest>(request.RequestHeaders.ToList(), request.Content), endpoint, credentials, httpTimeout, ct));
        }

        private async Task<T> SendWithFallbacksAsync<T>(Uri url, Func<Uri, Task<T>> jsonRequestTask)
        {
            // Only the path and query of the caller's URL are kept, so its host and port
            // are replaced by each service host in turn.
            foreach (var endpoint in GetUrls(url.PathAndQuery))
            {
                try
                {
                    // Awaiting inside the try means that a failure in the returned task, as well
                    // as a synchronous throw from the lambda, is caught for this host.
                    return await jsonRequestTask(endpoint);
                }
                catch (ServerErrorException)
                {
                    // The caught exception's details are not kept; only the endpoint is logged.
                    Log.Debug("Server unavailable when requesting " + endpoint);
                }
            }

            // Reached when every host failed with ServerErrorException or the address list was
            // empty. The message holds only the path, without the query, and there is no inner
            // exception.
            throw new TelvonexWebException("Request failed for " + url.AbsolutePath, null);
        }

        private IEnumerable<Uri> GetUrls(string path)
        {
            // new Uri(host, path) resolves the path and query against each host. Because the path
            // starts with "/", any path on the host address is replaced. For a caller URL ending
            // in /v1/items?id=3, the request goes to each host with that same path and query.
            // Select is lazy, so later URLs are built only if earlier hosts fail.
            return hostNameService.TelvonexWebServiceHostAddresses()
                .Select(host => new Uri(host, path));
        }

        private readonly IJsonClient        client;
        private readonly ITelvonexWebServiceAddressesService hostNameService;
    }
}
