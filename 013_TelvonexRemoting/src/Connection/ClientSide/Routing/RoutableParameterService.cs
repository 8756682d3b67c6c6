/*
 * Finds the endpoint a parameter value should be routed to, keeping one resolver per parameter
 * type. A resolver is looked up in order: first the cache, then the first IRoutable plugin whose
 * CanResolve accepts the type, then a search of the type's public instance properties for exactly
 * one whose type can be routed. Types that match neither get a resolver returning RemoteUri.None,
 * and every outcome is cached so later lookups of the same type skip the plugin scan and
 * reflection. The cache is shared across threads and guarded by locking the dictionary.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Telvonex.Remoting.Connection.ClientSide.Routing
{
    [SingleInstance]
    class RoutableParameterService: IRoutableParameterService
    {
        delegate RemoteUri Resolver(Type valueType, object value);
        /// <summary>
        /// Returned for types with nothing to route on; it is compared by reference to tell such
        /// types apart.
        /// </summary>
        static readonly Resolver NotRoutableResolver = (t, v) => RemoteUri.None;

        /// <summary>
        /// The plugins are built on first use, not when this service is created.
        /// </summary>
        Lazy<IEnumerable<IRoutable>> routables;

        readonly Dictionary<Type, Resolver> cachedResolvers = new Dictionary<Type, Resolver>();

        public RoutableParameterService(Lazy<IEnumerable<IRoutable>> routables)
        {
            this.routables = routables;
        }

        public RoutableValue ResolveParameter(Type parameterType, object parameterValue)
        {
            return new RoutableValue(GetResolver(parameterType)(parameterType, parameterValue));
        }

        Resolver GetResolver(Type parameterType)
        {
            Resolver resolver;
            if(!TryGetCachedResolver(parameterType, out resolver) &&
                !TryGetTypeResolver(parameterType, out resolver) &&
                !TryGetComplexTypeResolver(parameterType, out resolver))
            { resolver = CacheNotRoutableResolver(parameterType); }
            return resolver;
        }

        bool TryGetCachedResolver(Type parameterType, out Resolver resolver)
        {
            lock (cachedResolvers)
                return cachedResolvers.TryGetValue(parameterType, out resolver);
        }

        void CacheResolver(Type parameterType, Resolver resolver)
        {
            lock (cachedResolvers)
            {
                // First writer wins: a resolver already cached by a racing thread is not
                // overwritten.
                if (!cachedResolvers.ContainsKey(parameterType))
                    cachedResolvers[parameterType] = resolver;
            }
        }

        bool TryGetTypeResolver(Type valueType, out Resolver resolver)
        {
            resolver = null;
            var foundResolver = routables.Value.FirstOrDefault(r => r.CanResolve(valueType));
            if(foundResolver != null)
            {
                resolver = foundResolver.Resolve;
                CacheResolver(valueType, foundResolver.Resolve);
            }
            return resolver != null;
        }

        bool TryGetComplexTypeResolver(Type type, out Resolver resolver)
        {
            var foundComplexType = false;
            resolver = null;
            // Example: a type with one public Uri property gets a resolver that reads that
            // property and routes on its value; a second routable property makes this throw.
            foreach (PropertyInfo propertyInfo in GetProperties(type))
            {
                Resolver propertyResolver;
                if (TryGetPropertyResolver(propertyInfo, out propertyResolver) &&
                    propertyResolver != NotRoutableResolver)
                {
                    if (foundComplexType)
                        throw new InvalidOperationException("Multiple routable properties not supported: "+type);
                    resolver = CreateComplexTypeResolver(propertyInfo, propertyResolver);
                    foundComplexType = true;
                }
            }

            // The not-routable outcome is cached too, so the property scan runs once per type,
            // while false is still returned.
            if (resolver == null)
                resolver = NotRoutableResolver;
            CacheResolver(type, resolver);

            return foundComplexType;
        }

        bool TryGetPropertyResolver(PropertyInfo propertyInfo, out Resolver propertyResolver)
        {
            Type propertyType = propertyInfo.PropertyType;
            // Only the cache and the plugins are tried for a property type, so routing looks one
            // level into a value and no deeper.
            if(!TryGetCachedResolver(propertyType, out propertyResolver))
                TryGetTypeResolver(propertyType, out propertyResolver);
            return propertyResolver != null;
        }

        static Resolver CreateComplexTypeResolver(PropertyInfo property, Resolver propertyResolver)
        {
            return (Type type, object value) =>
            {
                Type propertyType = property.PropertyType;
                // Reads the property off the value passed in, so the value must be an instance of
                // the type the resolver was built for.
                object propertyValue = property.GetValue(value, null);
                return propertyResolver(propertyType, propertyValue);
            };
        }

        Resolver CacheNotRoutableResolver(Type valueType)
        {
            Resolver resolver = NotRoutableResolver;
            CacheResolver(valueType, resolver);
            return resolver;
        }

        static IEnumerable<PropertyInfo> GetProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
        }
    }
}
