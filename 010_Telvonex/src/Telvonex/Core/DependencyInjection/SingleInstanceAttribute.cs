using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>
    /// When applied on a type <text>T</text>, it instructs its resolution such that:
    /// <para/>
    /// - The first time it is resolved by the dependency injection container, an instance is created in memory.
    /// <para/>
    /// - All subsequent resolutions return the previously created instance and never cache it.
    /// <para/>
    /// This behavior differs from the <see cref="LifetimeInstanceAttribute"/>, which also ensures a single instance but also
    /// caches it for future resolutions, and disposes it when the <see cref="IDependencyManager"/> is disposed.
    /// <para/>
    /// The lifetime of this instance depends on where it's referenced... when the depending object is no longer in memory,
    /// so will this instance be no longer in memory, and vice versa.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class SingleInstanceAttribute : Attribute
    { }
}
