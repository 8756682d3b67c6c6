/*
 * Client for site resources. Each method checks its arguments, gets a Request from the site
 * request builder and sends it through the REST client, returning the parsed Response. Listing and
 * fetching use GET, creating uses POST, replacing uses PUT, and deletion uses DELETE with a
 * version. Each method returns the task without awaiting it.
 */
namespace Telvonex.Web.Sites.Rest.RestSite.Private;

using Telvonex.Core.Contracts;
using Telvonex.Web.OAuth;
using Telvonex.Web.Sites.Rest.Common;
using Telvonex.Web.Sites.Rest.Common.Client;
using System.Threading;
using System.Threading.Tasks;

internal class SiteClient : ISiteClient
{
	public SiteClient(ISiteRequestBuilder siteRequestBuilder, IRequestRestClient requestRestClient)
	{
		this.siteRequestBuilder = siteRequestBuilder;
		this.requestRestClient = requestRestClient;
	}

	public Task<Response<SiteListDto>> GetSitesAsync(TokenCredentials tokenCredentials, CancellationToken ct)
	{
		Parameter.RequiresNotNull(tokenCredentials);

		var request = this.siteRequestBuilder.BuildSitesRequest();
		return this.requestRestClient.SendAndParseGetRequestAsync<SiteListDto>(request, tokenCredentials, ct);
	}

	public Task<Response<SiteDto>> GetSiteAsync(long siteId, TokenCredentials tokenCredentials, CancellationToken ct)
	{
		// These checks repeat those in the request builder. The method is not async, so anything
		// they throw reaches the caller at the call, not through the task.
		Parameter.Requires(siteId > 0);
		Parameter.RequiresNotNull(tokenCredentials);

		var request = this.siteRequestBuilder.BuildSiteRequest(siteId);
		return this.requestRestClient.SendAndParseGetRequestAsync<SiteDto>(request, tokenCredentials, ct);
	}

	public Task<Response<SiteDto>> SaveSiteAsync(string name, TokenCredentials tokenCredentials, CancellationToken ct)
	{
		Parameter.RequiresNotNullOrWhiteSpace(name);
		Parameter.RequiresNotNull(tokenCredentials);

		var request = this.siteRequestBuilder.BuildPostSiteRequest(name);
		// Only the name is sent on create, and the reply is parsed as the full SiteDto.
		return this.requestRestClient.SendAndParsePostRequestAsync<SiteDto>(request, tokenCredentials, ct);
	}

	public Task<Response<SiteDto>> ReplaceSiteAsync(ReplaceSiteDto site, TokenCredentials tokenCredentials, CancellationToken ct)
	{
		Parameter.RequiresNotNull(site);
		Parameter.RequiresNotNull(tokenCredentials);

		var request = this.siteRequestBuilder.BuildPutSiteRequest(site);
		return this.requestRestClient.SendAndParsePutRequestAsync<SiteDto>(request, tokenCredentials, ct);
	}

	public Task<Response> DeleteSiteAsync(long siteId, long version, TokenCredentials tokenCredentials, CancellationToken ct)
	{
		Parameter.Requires(siteId > 0);
		// Deletion targets a specific site version, which must be positive, and the response
		// carries a status only.
		Parameter.Requires(version > 0);
		Parameter.RequiresNotNull(tokenCredentials);

		var request = this.siteRequestBuilder.BuildDeleteSiteRequest(siteId, version);
		return this.requestRestClient.SendDeleteRequestAsync(request, tokenCredentials, ct);
	}

	private readonly ISiteRequestBuilder siteRequestBuilder;
	private readonly IRequestRestClient requestRestClient;
}
