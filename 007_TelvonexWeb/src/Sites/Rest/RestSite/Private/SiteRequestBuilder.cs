/*
 * Builds Request objects for the site endpoints. Numbers are formatted with the invariant culture
 * and URL-encoded into the paths. Create and replace attach a JSON body from the shared
 * serializer, and the other requests carry no body.
 */
namespace Telvonex.Web.Sites.Rest.RestSite.Private;

using Telvonex.Core.Contracts;
using Telvonex.Web.Sites.Rest.Common;
using Telvonex.Web.Sites.Rest.Common.Serializer;
using Telvonex.Web.Sites.Rest.Common.UriHelper;
using System.Globalization;

internal class SiteRequestBuilder : ISiteRequestBuilder
{
	public SiteRequestBuilder(IUriHelper uriHelper, IJsonSerializer jsonSerializer)
	{
		this.uriHelper = uriHelper;
		this.jsonSerializer = jsonSerializer;
	}

	public Request BuildSiteRequest(long siteId)
	{
		Parameter.Requires(siteId > 0);

		var uri = this.uriHelper.BuildEncodedUrl(GetSiteUriFormat, siteId.ToString(CultureInfo.InvariantCulture));
		return new Request(uri);
	}

	public Request BuildSitesRequest()
	{
		// With no values the format string is used as it stands, giving /sites?created_date=true.
		// The query part is left unencoded because only the values are encoded.
		var uri = this.uriHelper.BuildEncodedUrl(GetSitesUriFormat);
		return new Request(uri);
	}

	public Request BuildDeleteSiteRequest(long siteId, long version)
	{
		Parameter.Requires(siteId > 0);
		Parameter.Requires(version > 0);

		// For site 7 at version 3 the path is /sites/7/versions/3.
		var uri = this.uriHelper.BuildEncodedUrl(DeleteUriFormat, siteId.ToString(CultureInfo.InvariantCulture), version.ToString(CultureInfo.InvariantCulture));
		return new Request(uri);
	}

	public Request BuildPostSiteRequest(string name)
	{
		Parameter.RequiresNotNullOrWhiteSpace(name);

		var uri = this.uriHelper.BuildEncodedUrl(GetSitesUriFormat);
		var json = this.jsonSerializer.SerializeObject(new SaveSiteDto(name));
		return new Request(uri, json);
	}

	public Request BuildPutSiteRequest(ReplaceSiteDto site)
	{
		Parameter.RequiresNotNull(site);

		// The path id comes from the DTO's Id, and the whole DTO is serialized as the body.
		var uri = this.uriHelper.BuildEncodedUrl(PutUriFormat, site.Id.ToString(CultureInfo.InvariantCulture));
		var json = this.jsonSerializer.SerializeObject(site);
		return new Request(uri, json);
	}

	/// <summary>
	/// GET and PUT for a single site share the same path and query.
	/// </summary>
	private const string GetSiteUriFormat = "/sites/{0}?created_date=true";
	private const string GetSitesUriFormat = "/sites?created_date=true";
	private const string DeleteUriFormat = "/sites/{0}/versions/{1}";
	private const string PutUriFormat = "/sites/{0}?created_date=true";

	private readonly IUriHelper uriHelper;
	private readonly IJsonSerializer jsonSerializer;
}
