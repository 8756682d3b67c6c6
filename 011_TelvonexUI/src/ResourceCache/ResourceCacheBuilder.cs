/*
 * Calls BuildCache on each injected IResourceCache in enumeration order. For caches derived from
 * ResourceCacheBase, this loads all images up front instead of on the first GetImage call.
 */
namespace Telvonex.UI.ResourceCache
{
    using System.Collections.Generic;

    internal class ResourceCacheBuilder : IResourceCacheBuilder
    {
        private readonly IEnumerable<IResourceCache> resourceCaches;

        public ResourceCacheBuilder(IEnumerable<IResourceCache> resourceCaches)
        {
            this.resourceCaches = resourceCaches;
        }

        public void BuildCache()
        {
            foreach (var resourceCache in this.resourceCaches)
            {
                resourceCache.BuildCache();
            }
        }
    }
}
