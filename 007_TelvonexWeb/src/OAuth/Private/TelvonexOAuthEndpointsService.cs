/*
 * Resolves the request-token, authorize and access-token endpoints. Each call asks the site
 * resources service for the OAuth host and appends a fixed path under /oauth/v1.0.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Web.Net;

namespace Telvonex.Web.OAuth.Private
{
    internal class TelvonexOAuthEndpointsService : ITelvonexOAuthEndpointsService
    {
        private readonly ISiteResourcesService siteResourcesService;

        public TelvonexOAuthEndpointsService(ISiteResourcesService siteResourcesService)
        {
            this.siteResourcesService = siteResourcesService;
        }

        public async Task<Uri> GetTemporaryCredentialsEndpointAsync(CancellationToken ct)
        {
            return new Uri(await siteResourcesService.GetOAuthHostAsync(ct), "/oauth/v1.0/request_token");
        }

        public async Task<Uri> GetAuthorizeEndpointAsync(CancellationToken ct)
        {
            return new Uri(await siteResourcesService.GetOAuthHostAsync(ct), "/oauth/v1.0/authorize");
        }

        public async Task<Uri> GetTokenCredentialsEndpointAsync(CancellationToken ct)
        {
            return new Uri(await siteResourcesService.GetOAuthHostAsync(ct), "/oauth/v1.0/access_token");
        }
    }
}
