using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>
    /// When applied on a type, it ensures that this type is auto-registrable only if the platform matches.
    /// <para/>
    /// Auto-registering can be done by invoking the following method on an instance of the dependency manager:
    /// <code>dependencyManager.RegisterDependenciesInAssembly(...)</code>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class PlatformOnlyAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple is false, so a class can name only one platform.
        /// </summary>
        public PlatformOnlyAttribute (PlatformType platform)
        {
            this.Platform = platform;
        }

        /// <summary>
        /// Gets the platform on which the associated class or interface is available.
        /// <para/>
        /// The dependency manager uses this information to determine whether or not to register the associated type.
        /// </summary>
        public PlatformType Platform { get; }
    }
}
