/*
 * Declares only BuildCache, which IResourceCache also declares.
 */
namespace Telvonex.UI.ResourceCache
{
    public interface IResourceCacheBuilder
    {
        void BuildCache();
    }
}
