/*
 * Holds a site's identifier and name, which the constructor rejects when null, empty or whitespace
 * and which only the class itself can change afterwards.
 */
using Telvonex.Core.Contracts;

namespace Telvonex.Web.Inventory
{
    public class InventorySite
    {
        public InventorySite(string siteId, string siteName)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteId, nameof(siteId));
            Parameter.RequiresNotNullOrWhiteSpace(siteName, nameof(siteName));

            SiteId = siteId;
            SiteName = siteName;
        }

        public string SiteId { get; private set; }

        public string SiteName { get; private set; }
    }
}
