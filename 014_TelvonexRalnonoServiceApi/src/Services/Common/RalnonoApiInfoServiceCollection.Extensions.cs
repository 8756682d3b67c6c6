using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.Services.Analyticscg;
using Telvonex.Ralnono.ServiceApi.Services.RalnonoServer;
using Telvonex.Ralnono.ServiceApi.Services.NatsAdmin;
using Microsoft.Extensions.DependencyInjection;

namespace Telvonex.Ralnono.ServiceApi.Services.Common;

/// <summary>
/// Extension methods for registering all API info instances such that the information can be used by a service broker.
/// </summary>
public static class RalnonoApiInfoServiceCollectionExtensions
{
    /// <summary>
    /// Adds all API info which can be used for service brokers.
    /// </summary>
    /// <param name="serviceCollection">The <see cref="IServiceCollection"/> to add another registration to.</param>
    public static IServiceCollection AddRalnonoApiInfoRegistrations(this IServiceCollection serviceCollection)
    {
        // All three are registered under the same IApiInfo interface, so resolving
        // IEnumerable<IApiInfo> yields each of them; resolving a single IApiInfo yields the last
        // registered.
        serviceCollection.AddSingleton<IApiInfo, RalnonoServerApiInfo>();
        serviceCollection.AddSingleton<IApiInfo, AnalyticscgApiInfo>();
        serviceCollection.AddSingleton<IApiInfo, NatsAdminApiInfo>();
        // Returning the collection lets calls be chained.
        return serviceCollection;
    }
}
