using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Rest.RestSite
{
    /// <summary>
    /// An API for interacting with the REST API for getting, deleting or updating sites.
    /// </summary>
    public interface ISiteClient
    {
        /// <summary>
        /// Get the sites the user (defined by the token) have access to.
        /// </summary>
        /// <param name="tokenCredentials">The token credentials.</param>
        /// <returns>A <see cref="SiteListDto"/> containing the sites of the user defined by <paramref name="tokenCredentials"/>.</returns>
        Task<Response<SiteListDto>> GetSitesAsync(TokenCredentials tokenCredentials, CancellationToken ct);

        /// <summary>
        /// Get a site.
        /// </summary>
        /// <param name="siteId">The site id.</param>
        /// <returns>A <see cref="SiteDto"/>.</returns>
        Task<Response<SiteDto>> GetSiteAsync(long siteId, TokenCredentials tokenCredentials, CancellationToken ct);

        /// <summary>
        /// Save a site.
        /// </summary>
        /// <param name="name">The name of the site that should be created.</param>
        /// <returns>A <see cref="SiteDto"/>, the saved site.</returns>
        Task<Response<SiteDto>> SaveSiteAsync(string name, TokenCredentials tokenCredentials, CancellationToken ct);

        /// <summary>
        /// Replace a site.
        /// </summary>
        /// <param name="site">The new site.</param>
        /// <param name="tokenCredentials">The token credentials.</param>
        /// <returns>The saved site.</returns>
        Task<Response<SiteDto>> ReplaceSiteAsync(ReplaceSiteDto site, TokenCredentials tokenCredentials, CancellationToken ct);

        /// <summary>
        /// Delete a site.
        /// </summary>
        /// <param name="siteId">The website id.</param>
        /// <param name="version">The version of the site.</param>
        /// <param name="tokenCredentials">The token credentials.</param>
        Task<Response> DeleteSiteAsync(long siteId, long version, TokenCredentials tokenCredentials, CancellationToken ct);
   }
}
