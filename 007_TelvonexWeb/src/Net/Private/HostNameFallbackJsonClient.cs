/*
 * Sends a GET to each configured web service host in turn and returns the first successful
 * response. SendWithFallbacksAsync builds one absolute URI per host. It tries all but the last
 * host in a loop that logs and skips TelvonexWebException failures, ServerErrorException included.
 * The last host is tried outside the loop, so its failure reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Web.OAuth;
using Telvonex.Web.WebService;
using JetBrains.Annotations;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.Web.Net.Private
{
    [UsedImplicitly]
    internal class HostNameFallbackJsonClient : IFallbackJsonClient
    {
        private readonly IJsonClient client;
        private readonly ITelvonexWebServiceHostsService hostNameService;

        public HostNameFallbackJsonClient(
            [NotNull] IJsonClient client,
            [NotNull] ITelvonexWebServiceHostsService hostNameService)
        {
            this.client = client;
            this.hostNameService = hostNameService;
        }

        public Task<T> GetAsync<T>(string resourcePath, [NotNull] ICollection<RequestHeader> headers, TimeSpan httpTimeout, CancellationToken ct)
        {
            Parameter.RequiresNotNull(resourcePath);
            Parameter.RequiresNotNull(headers);

            // The same headers collection goes, uncopied, to every attempt.
            return SendWithFallbacksAsync(resourcePath, endpoint => client.GetAsync<T>(endpoint, headers, httpTimeout, ct));
        }

        private async Task<T> SendWithFallbacksAsync<T>(string resourcePath, Func<Uri, Task<T>> jsonRequestTask)
        {
            // For example, hosts A, B and C give a loop over A and B and a final attempt on C.
            // With a single host the loop is empty and only that host is tried.
            var endpoints = GetAccwsEndpoints(resourcePath);
            // Only TelvonexWebException failures are skipped; other exceptions stop the loop. No hosts
            // at all makes Last throw.
            foreach (var endpoint in endpoints.Take(endpoints.Count() - 1))
            {
                try
                {
                    Log.Info("Sending request to: {0}", endpoint);
                    return await jsonRequestTask(endpoint);
                }
                catch (ServerErrorException)
                {
                    Log.Warn("Server unavailable when requesting " + endpoint);
                    continue;
                }
                catch (TelvonexWebException e)
                {
                    Log.Warn("Failed to contact server. {0}. {1}", endpoint, e.Message);
                }
            }

            // Any exception from this final attempt propagates unchanged.
            var lastEndpoint = endpoints.Last();
            Log.Info("Sending request to: {0}", lastEndpoint);
            return await jsonRequestTask(lastEndpoint);
        }

        private IEnumerable<Uri> GetAccwsEndpoints(string resourcePath)
        {
            // The hosts are re-enumerated by Count, the loop and Last, so GetTelvonexWebServiceHosts
            // may run more than once.
            return hostNameService.GetTelvonexWebServiceHosts().Select(host => new Uri(host, resourcePath));
        }
    }
}
