/*
 * Uses reflection to load one frozen bitmap for each public property of the derived cache class,
 * keyed by property name. Each image comes from the URI in that property's Resource attribute. A
 * property getter can call GetResourceImage, whose CallerMemberName default makes its own name the
 * lookup key. The first lookup builds the cache if BuildCache has not run yet.
 */
namespace Telvonex.UI.ResourceCache
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public abstract class ResourceCacheBase : IResourceCache
    {
        private Dictionary<string, ImageSource> images;

        public void BuildCache()
        {
            var start = DateTime.Now;
            this.images = new Dictionary<string, ImageSource>();
            var type = this.GetType();
            var flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.Instance;
            // Every public property found, static or instance, must carry a Resource attribute, so
            // the derived class cannot declare unrelated public properties.
            foreach (var property in type.GetProperties(flags))
            {
                var name = property.Name;
                var attribute = property.GetCustomAttributes(typeof(ResourceAttribute), false).FirstOrDefault() as ResourceAttribute;
                Asserter.Requires(attribute != null, "Property {0} in resource cache must have a Resource attribute.", name);
                // The Uri string constructor accepts only absolute URIs; a relative source string
                // throws UriFormatException here.
                var uri = new Uri(attribute.Source);
                this.images[name] = LoadImage(uri);
            }
            var elapsed = DateTime.Now - start;
            Log.Debug("Caching {0} resoruces took {1}", type.Name, elapsed);
        }

        public ImageSource GetImage(string name)
        {
            if (this.images == null)
            {
                this.BuildCache();
            }
            // A name with no matching property throws KeyNotFoundException.
            return this.images[name];
        }

        public ImageSource GetResourceImage([CallerMemberName] string name = "")
        {
            return this.GetImage(name);
        }

        private static ImageSource LoadImage(Uri uri)
        {
            var image = new BitmapImage(uri);
            // Freezing makes the bitmap read-only, so the shared instance can be used from threads
            // other than the one that loaded it.
            image.Freeze();
            return image;
        }
    }
}
