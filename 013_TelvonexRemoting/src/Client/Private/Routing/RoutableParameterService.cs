/*
 * Maps a parameter type to a resolver that turns a value of that type into a RemoteUri, and caches
 * the choice per type. Lookup tries the cache first, then the first IRoutable plugin that accepts
 * the type. Next it tries a type whose public instance properties include exactly one routable
 * one. As a last step it falls back to a resolver returning RemoteUri.None. The plugin list is
 * read lazily on first lookup, and the cache is shared across threads under a lock.
 */
using System.Reflection;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Server.Plugins;

namespace Telvonex.Remoting.Client.Private.Routing;

[SingleInstance]
internal class RoutableParameterService : IRoutableParameterService
{
    /// <summary>
    /// Used as a marker: it is cached for types found unroutable and compared against when scanning
    /// properties.
    /// </summary>
    private static readonly Resolver NotRoutableResolver = (t, v) => RemoteUri.None;

    private readonly Lazy<IEnumerable<IRoutable>> routables;

    private readonly Dictionary<Type, Resolver> cachedResolvers = new();

    public RoutableParameterService(Lazy<IEnumerable<IRoutable>> routables)
    {
        this.routables = routables;
    }

    public RoutableValue ResolveParameter(Type parameterType, object? parameterValue)
    {
        // The result is always built as routable; an unroutable type simply yields RemoteUri.None.
        return new RoutableValue(GetResolver(parameterType)(parameterType, parameterValue));
    }

    private Resolver GetResolver(Type parameterType)
    {
        if (!TryGetCachedResolver(parameterType, out var resolver) &&
            !TryGetTypeResolver(parameterType, out resolver) &&
            !TryGetComplexTypeResolver(parameterType, out resolver))
        {
            resolver = CacheNotRoutableResolver(parameterType);
        }

        return resolver!;
    }

    private bool TryGetCachedResolver(Type parameterType, out Resolver? resolver)
    {
        lock (cachedResolvers)
        {
            return cachedResolvers.TryGetValue(parameterType, out resolver);
        }
    }

    private void CacheResolver(Type parameterType, Resolver resolver)
    {
        lock (cachedResolvers)
        {
            // The first resolver stored for a type stays, while a racing thread still returns the
            // one it computed.
            if (!cachedResolvers.ContainsKey(parameterType))
            {
                cachedResolvers[parameterType] = resolver;
            }
        }
    }

    private bool TryGetTypeResolver(Type valueType, out Resolver? resolver)
    {
        resolver = null;
        // Plugins are asked in enumeration order, and the first that accepts the type wins.
        var routable = routables.Value.FirstOrDefault(r => r.CanResolve(valueType));
        if (routable != null)
        {
            resolver = routable.Resolve;
            CacheResolver(valueType, routable.Resolve);
        }

        return resolver != null;
    }

    private bool TryGetComplexTypeResolver(Type type, out Resolver? resolver)
    {
        var complexResolverFound = false;
        resolver = null;

        // Property types are looked up only in the cache and the plugins, so a nested complex type
        // is followed only if its own resolver is already cached.
        foreach (var property in GetProperties(type))
        {
            if (!TryGetPropertyResolver(property, out var propertyResolver))
            {
                continue;
            }

            if (propertyResolver == NotRoutableResolver)
            {
                continue;
            }

            if (complexResolverFound)
            {
                // Nothing is cached before this throw, so each later lookup of the type throws
                // again.
                throw new InvalidOperationException("Multiple routable properties not supported: " + type);
            }

            resolver = CreateComplexTypeResolver(property, propertyResolver);
            // Example: for a type with properties Id (int) and Target (Uri), and a plugin
            // accepting Uri, the resolver reads Target and routes by its value.
            complexResolverFound = true;
        }

        if (resolver == null)
        {
            resolver = NotRoutableResolver;
        }

        CacheResolver(type, resolver);
        return complexResolverFound;
    }

    private bool TryGetPropertyResolver(PropertyInfo propertyInfo, out Resolver? propertyResolver)
    {
        var propertyType = propertyInfo.PropertyType;
        if (!TryGetCachedResolver(propertyType, out propertyResolver))
        {
            TryGetTypeResolver(propertyType, out propertyResolver);
        }

        return propertyResolver != null;
    }

    private static Resolver CreateComplexTypeResolver(PropertyInfo property, Resolver propertyResolver)
    {
        return (type, value) =>
        {
            var propertyType = property.PropertyType;
            var propertyValue = property.GetValue(value, null);
            return propertyResolver(propertyType, propertyValue);
        };
    }

    private Resolver CacheNotRoutableResolver(Type valueType)
    {
        var resolver = NotRoutableResolver;
        CacheResolver(valueType, resolver);
        return resolver;
    }

    private delegate RemoteUri Resolver(Type valueType, object? value);


    private static IEnumerable<PropertyInfo> GetProperties(Type type)
    {
        return type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
    }
}
