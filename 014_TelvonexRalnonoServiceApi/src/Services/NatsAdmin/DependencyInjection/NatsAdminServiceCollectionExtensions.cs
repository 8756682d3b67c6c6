/*
 * Registers NatsAdminApiInfo as the singleton IApiInfo and returns the same collection so calls
 * can be chained.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.NatsAdmin.DependencyInjection
{
  using AsyncApi;
  using Microsoft.Extensions.DependencyInjection;

  public static class NatsAdminServiceCollectionExtensions
  {
    public static IServiceCollection AddNatsAdminRegistrations(this IServiceCollection serviceCollection)
    {
      serviceCollection.AddSingleton<IApiInfo, NatsAdminApiInfo>();

      return serviceCollection;
    }
  }
}
