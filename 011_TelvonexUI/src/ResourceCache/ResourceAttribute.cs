/*
 * Marks a property with the URI string that ResourceCacheBase loads its image from.
 */
namespace Telvonex.UI.ResourceCache
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ResourceAttribute : Attribute
    {
        public ResourceAttribute(string source)
        {
            this.Source = source;
        }

        public string Source { get; private set; }
    }
}
