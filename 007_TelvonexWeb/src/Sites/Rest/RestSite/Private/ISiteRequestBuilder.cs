/*
 * Builds the Request objects for site calls: list all sites, get one by id, create by name,
 * replace, and delete a given version.
 */
namespace Telvonex.Web.Sites.Rest.RestSite.Private
{
    internal interface ISiteRequestBuilder
    {
        Request BuildSiteRequest(long siteId);
        Request BuildSitesRequest();

        Request BuildDeleteSiteRequest(long siteId, long version);

        Request BuildPostSiteRequest(string name);

        Request BuildPutSiteRequest(ReplaceSiteDto site);
    }
}
