/*
 * Looks up the OAuth and accws host addresses from the GetSiteResources endpoint on first request
 * and caches both for later calls. Every public method runs inside one TaskThrottler created with
 * a limit of 1. A cache check and the fetch that may follow therefore happen in one step, so
 * concurrent first callers do not each fetch. RequestNewSiteResourceAsync fetches again and
 * overwrites both cached addresses.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.Net.Private
{
    [SingleInstance]
    internal class SiteResourcesService : ISiteResourcesService
    {
        private readonly ICollection<RequestHeader> requestHeaders;
        private readonly IFallbackJsonClient fallbackJsonClient;
        private readonly TaskThrottler sequentialTaskThrottler = new TaskThrottler(1);

        private Uri accwsAddress;
        private Uri oAuthAddress;

        public SiteResourcesService(IFallbackJsonClient fallbackJsonClient, IWebUserAgentConfiguration webUserAgentConfiguration)
        {
            this.fallbackJsonClient = fallbackJsonClient;

            accwsAddress = null;
            oAuthAddress = null;

            // Built once and reused on every fetch; the User-Agent value is read from the
            // configuration only at construction.
            requestHeaders = new List<RequestHeader> { new RequestHeader("User-Agent", webUserAgentConfiguration.GetUserAgent()) };
        }

        public Task<Uri> GetOAuthHostAsync(CancellationToken ct)
        {
            return sequentialTaskThrottler.Run<Uri>(async () =>
            {
                // A cached address is returned without any network call; only a null field, as at
                // startup, triggers a fetch.
                if (oAuthAddress is not null)
                {
                    return oAuthAddress;
                }

                await RefreshSiteResourcesAsync(ct);
                return oAuthAddress;
            }, ct);
        }

        public Task<Uri> GetAccWebServiceHostAsync(CancellationToken ct)
        {
            return sequentialTaskThrottler.Run<Uri>(async () =>
            {
                if (accwsAddress is not null)
                {
                    return accwsAddress;
                }

                await RefreshSiteResourcesAsync(ct);
                return accwsAddress;
            }, ct);
        }

        public Task RequestNewSiteResourceAsync(CancellationToken ct)
        {
            return sequentialTaskThrottler.Run(() => RefreshSiteResourcesAsync(ct), ct);
        }

        private async Task RefreshSiteResourcesAsync(CancellationToken ct)
        {
            Log.Info("Getting the site resource address data containing which Oauth and Accws address to use");

            var response = await fallbackJsonClient.GetAsync<GetSiteResourceJsonResponse>("/1.0/Session/GetSiteResources",
                                                                                                requestHeaders,
                                                                                                HttpTimeoutConfiguration.HttpTimeout,
                                                                                                ct);
            try
            {
                // The accws address is set before the OAuth one is parsed, so if only the OAuth
                // value is malformed, accwsAddress holds the new value while oAuthAddress keeps
                // its previous one, which may still be null.
                accwsAddress = new Uri(response.AccwsAddress);
                oAuthAddress = new Uri(response.OAuthAddress);
                Log.Info("Site resources fetched: OAuth address: {0}. Accws address: {1}", response.OAuthAddress, response.AccwsAddress);
            }
            catch (UriFormatException e)
            {
                Log.Error("Failed to parse server response uri: {0}. {1}", response.ToString(), e);
                // Only UriFormatException is turned into TelvonexWebProtocolException; a missing
                // address makes the Uri constructor throw ArgumentNullException, which passes
                // through unwrapped.
                throw new TelvonexWebProtocolException("Failed to parse server response uri.", e);
            }
        }
    }
}
