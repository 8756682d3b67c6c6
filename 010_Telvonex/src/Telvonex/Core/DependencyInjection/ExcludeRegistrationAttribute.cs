using System;

namespace Telvonex.Core.DependencyInjection
{
    /// <summary>
    /// When applied on a type, it ensures that the type will not be auto-registered by the dependency injection system.
    /// <para/>
    /// Auto-registering can be done by invoking the following method on an instance of the dependency manager:
    /// <code>dependencyManager.RegisterDependenciesInAssembly(...)</code>
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false)]
    public sealed class ExcludeRegistrationAttribute : Attribute
    { }
}
