/*
 * Path formats for the site endpoints. Every path except DeleteSite asks for created_date=true,
 * and DeleteSite targets one version of a site through {1}.
 */
namespace Telvonex.Web.Sites.Rest.RestSite.Private
{
    internal static class SiteApiConstants
    {
        public const string GetSites = "/sites?created_date=true";
        public const string GetSite = "/sites/{0}?created_date=true";
        public const string PostSite = "/sites?created_date=true";
        public const string PutSite = "/sites/{0}?created_date=true";
        public const string DeleteSite = "/sites/{0}/versions/{1}";
    }
}
