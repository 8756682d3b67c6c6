using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// An interface describing the primary public interface of the site service.
    /// </summary>
    internal interface ISiteClient
    {
        /// <summary>
        /// Adds a new site containing a number of cameras.
        /// </summary>
        /// <param name="siteName">the site to add.</param>
        /// <param name="cameras">the cameras in the new site.</param>
        /// <param name="credentials">the owner credentials for the site.</param>
        /// <param name="ct">a cancellation token.</param>
        /// <returns>an <see cref="AddedSite"/> representing the added site.</returns>
        Task<AddedSite> AddSiteAsync(string siteName, IEnumerable<Camera> cameras, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Updates a site with a new configuration.
        /// </summary>
        /// <param name="site">the updated version of the site.</param>
        /// <param name="credentials">the owner credentials for the site.</param>
        /// <param name="ct">a cancellation token.</param>
        /// <returns>the new version of the site.</returns>
        Task<int> ReplaceSiteAsync(Site site, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Remove a site
        /// </summary>
        /// <param name="siteId">the site to remove.</param>
        /// <param name="version">the version number of the site to remove. Use 0 (zero) if the version is unknown.</param>
        /// <param name="credentials">the owner credentials of the site to remove.</param>
        /// <param name="ct">a cancellation token.</param>
        Task RemoveSiteAsync(string siteId, int version, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// Get the site and cameras in it. If guest enabled on the site
        /// username and password will also be returned.
        /// </summary>
        /// <param name="siteId">the site id to retrieve.</param>
        /// <param name="credentials">the owner credentials of the site to retrieve.</param>
        /// <param name="ct">a cancellation token.</param>
        /// <returns>an <see cref="InternetSite"/> with the site configuration.</returns>
        Task<InternetSite> GetSiteAsync(string siteId, TokenCredentials credentials, CancellationToken ct);

        /// <summary>
        /// List available sites on a Site Web Server.
        /// </summary>
        /// <param name="credentials">the owner credentials for the site.</param>
        /// <param name="ct"> a cancellation token.</param>
        /// <returns>a list of available sites.</returns>
        Task<IEnumerable<SiteInfo>> ListSitesAsync(TokenCredentials credentials, CancellationToken ct);
    }
}
