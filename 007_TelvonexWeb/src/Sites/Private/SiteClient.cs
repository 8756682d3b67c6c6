using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Web.OAuth;
using Telvonex.Web.Sites.Private.WebService;
using Telvonex.Web.Threading;

namespace Telvonex.Web.Sites.Private
{
    /// <summary>
    /// An implementation of <see cref="ISiteClient"/> based on calls to the web service from telvonex.
    /// </summary>
    internal class SiteClient : ISiteClient
    {
        /// <summary>
        /// Together these fields let every call build its own service client from the caller's
        /// credentials.
        /// </summary>
        private readonly ISiteServiceClientProvider siteServiceClientProvider;
        private readonly IAsyncCallHandler asyncCallHandler;

        /// <summary>
        /// Creates a new instance of <see cref="SiteClient"/>
        /// </summary>
        /// <param name="siteServiceClientProvider">the client provider for the site web service.</param>
        /// <param name="asyncCallHandler">an asynchronous call handler.</param>
        public SiteClient(
            ISiteServiceClientProvider siteServiceClientProvider, 
            IAsyncCallHandler asyncCallHandler)
        {
            this.siteServiceClientProvider = siteServiceClientProvider;
            this.asyncCallHandler = asyncCallHandler;
        }

        /// <summary>
        /// Adds a new site containing a number of cameras.
        /// </summary>
        /// <param name="siteName">the site to add.</param>
        /// <param name="cameras">the cameras in the new site.</param>
        /// <param name="credentials">the owner credentials for the site.</param>
        /// <param name="ct">a cancellation token.</param>
        /// <returns>an <see cref="AddedSite"/> representing the added site.</returns>
        public async Task<AddedSite> AddSiteAsync(
            string siteName, 
            IEnumerable<Camera> cameras, 
            TokenCredentials credentials, 
            CancellationToken ct)
        {
            // These checks run before logging and any network work. Because this method is async,
            // a failure surfaces through the returned task.
            Parameter.RequiresNotNullOrWhiteSpace(siteName);
            Parameter.RequiresNotNull(cameras);
            Parameter.RequiresNotNull(credentials);

            Log.Info("Adding new site: {0}", siteName);

            // The cameras are converted once, before the call, so the lambda captures a fixed
            // array.
            var convertedCameras = Converter.ConvertToCameras(cameras).ToArray();


            var webServiceSite = await asyncCallHandler.CallAsync(
                credentials,
                client => client.AddSite(siteName, convertedCameras),
                siteServiceClientProvider.Provide, 
                ct);

            // A response without an Id throws TelvonexWebProtocolException even though the service
            // call succeeded.
            return Converter.ConvertToAddedSite(webServiceSite);
        }

        /// <summary>
        /// Updates a site with a new configuration.
        /// </summary>
        /// <param name="site">the updated version of the site.</param>
        /// <param name="credentials">the owner credentials for the site.</param>
        /// <param name="ct">a cancellation token.</param>
        /// <returns>the new version of the site.</returns>
        public Task<int> ReplaceSiteAsync(Site site, TokenCredentials credentials, CancellationToken ct)
        {
            // This method is not async, so these checks throw directly to the caller rather than
            // through a faulted task.
            Parameter.RequiresNotNull(site);
            Parameter.RequiresNotNull(credentials);

            Log.Info("Replace site: {0}", site.Id);

            // Version is copied from the caller's site as given.
            var webServiceSite = new WebService.Site
            {
                Cameras = Converter.ExtractCamerasFromSite(site),
                Id = site.Id,
                Name = site.Name,
                Version = site.Version
            };

            return asyncCallHandler.CallAsync(
                credentials,
                client => client.ReplaceSite(webServiceSite),
                siteServiceClientProvider.Provide,
                ct);
        }

        /// <summary>
        /// Remove a site
        /// </summary>
        /// <param name="siteId">the site to remove.</param>
        /// <param name="version">the version number of the site to remove. Use 0 (zero) if the version is unknown.</param>
        /// <param name="credentials">the owner credentials of the site to remove.</param>
        /// <param name="ct">a cancellation token.</param>
        public async Task RemoveSiteAsync(string siteId, int version, TokenCredentials credentials, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId);
            // Zero means the version is unknown, and negative values are rejected.
            Parameter.Requires(version >= 0);
            Parameter.RequiresNotNull(credentials);

            Log.Info("Remove site: {0}, version {1}", siteId, version);

            await asyncCallHandler.CallAsync(
                credentials, 
                client => client.RemoveSite(siteId, version),
                siteServiceClientProvider.Provide, 
                ct);
        }

        /// <summary>
        /// Get the site and cameras in it. If guest enabled on the site
        /// username and password will also be returned.
        /// </summary>
        /// <param name="siteId">the site id to retrieve.</param>
        /// <param name="credentials">the owner credentials of the site to retrieve.</param>
        /// <param name="ct">a cancellation token.</param>
        /// <returns>an <see cref="InternetSite"/> with the site configuration.</returns>
        public async Task<InternetSite> GetSiteAsync(string siteId, TokenCredentials credentials, CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId);
            Parameter.RequiresNotNull(credentials);

            Log.Info("Get site: {0}", siteId);

            var webServiceSite = await asyncCallHandler.CallAsync(
                credentials, 
                client => client.GetSite(siteId),
                siteServiceClientProvider.Provide, 
                ct);

            // The response is validated here, including every camera once the site enumerates
            // them.
            return Converter.ConvertToInternetSite(webServiceSite);
        }

        /// <summary>
        /// List available sites on a Site Web Server.
        /// </summary>
        /// <param name="credentials">the owner credentials for the site.</param>
        /// <param name="ct"> a cancellation token.</param>
        /// <returns>a list of available sites.</returns>
        public Task<IEnumerable<SiteInfo>> ListSitesAsync(TokenCredentials credentials, CancellationToken ct)
        {
            Parameter.RequiresNotNull(credentials, nameof(credentials));

            Log.Info("List sites");

            // Select is deferred, so ConvertToSite runs only when the caller enumerates the
            // result, after the task has completed. Invalid entries therefore throw during
            // enumeration, and every enumeration converts again.
            return asyncCallHandler.CallAsync(
                credentials, 
                client => client.ListSites().Select(Converter.ConvertToSite),
                siteServiceClientProvider.Provide, ct);
        }
    }
}
