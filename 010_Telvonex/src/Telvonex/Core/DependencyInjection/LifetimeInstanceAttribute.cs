using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>
    /// When applied on a type <text>T</text>, it instructs its resolution such that:
    /// <para/>
    /// - The first time it is resolved by the dependency injection container, an instance is created, and cached in the container.
    /// <para/>
    /// - All subsequent resolutions return the original cached instance.
    /// <para/>
    /// This behavior differs from the <see cref="SingleInstanceAttribute" />, which applies the same logic but never caches the instance.
    /// <para/>
    /// Additionally, if the object is a <see cref="IDisposable"/>, then when the <see cref="IDependencyManager"/> is disposed,
    /// the instance will also be disposed.
    /// <para/>
    /// The lifetime of this instance is thus equal to that of the <see cref="IDependencyManager"/>:
    /// it gets created during resolution and automatically disposed when the manager is disposed.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class LifetimeInstanceAttribute : Attribute
    { }
}
