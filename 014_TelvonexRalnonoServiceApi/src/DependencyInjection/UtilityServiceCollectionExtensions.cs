using Microsoft.Extensions.DependencyInjection;

namespace Telvonex.Ralnono.ServiceApi.DependencyInjection;

// Other services in other libraries should be registered with the same kind of methods for consistency.
public static class UtilityServiceCollectionExtensions
{
    /// <summary>
    /// Registers a factory for the specified service, injecting the specified parameter.
    /// </summary>
    /// <param name="serviceCollection">The dependency injection container.</param>
    /// <typeparam name="T1">The parameter type.</typeparam>
    /// <typeparam name="TService">The service interface type.</typeparam>
    /// <typeparam name="TImplementation">The implementation type.</typeparam>
    /// <returns>The given service collection.</returns>
    public static IServiceCollection AddFactory<T1, TService, TImplementation>(this IServiceCollection serviceCollection)
        where TService : class
        where TImplementation : class, TService
    {
        // The Func is a singleton, but each call creates a new TImplementation. The parameter
        // fills the constructor argument it can be assigned to, and the container supplies the
        // rest. The ! only silences nullable warnings and adds no null check.
        serviceCollection.AddSingleton<Func<T1, TService>>(sp => parameter => ActivatorUtilities.CreateInstance<TImplementation>(sp, parameter!)!);

        return serviceCollection;
    }

    /// <summary>
    /// Registers a factory for the specified service, injecting the specified parameter.
    /// </summary>
    /// <param name="serviceCollection">The dependency injection container.</param>
    /// <typeparam name="T1">The first parameter type.</typeparam>
    /// <typeparam name="T2">The second parameter type.</typeparam>
    /// <typeparam name="TService">The service interface type.</typeparam>
    /// <typeparam name="TImplementation">The implementation type.</typeparam>
    /// <returns>The given service collection.</returns>
    public static IServiceCollection AddFactory<T1, T2, TService, TImplementation>(this IServiceCollection serviceCollection)
        where TService : class
        where TImplementation : class, TService
    {
        // This is the two-argument form. t1 and t2 are matched to constructor parameters by type,
        // not by position, so T1 and T2 should be distinct types.
        serviceCollection.AddSingleton<Func<T1, T2, TService>>(sp => (t1, t2) => ActivatorUtilities.CreateInstance<TImplementation>(sp, t1!, t2!)!);

        return serviceCollection;
    }
}
