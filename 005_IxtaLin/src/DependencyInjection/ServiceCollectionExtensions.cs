using System;
using System.Net.Http;
using IxtaLin.Common.Net.Private;
using Microsoft.Extensions.DependencyInjection;

namespace IxtaLin.DependencyInjection
{
    /// <summary>
    /// Registers everything needed to resolve the library's named HttpClient.
    /// </summary>
    public static class ServiceCollectionExtensions
    {
        /// <summary>
        /// The delegating handler stays transient because the client factory needs a fresh instance
        /// for each handler chain it builds.
        /// </summary>
        public static IServiceCollection AddBranenorServices(this IServiceCollection services)
        {
            // Each call of the registered factory builds a new handler with these settings, so no
            // instance is shared.
            services.AddTransient(sp => new Func<HttpClientHandler>(() => new HttpClientHandler
            {
                // Disabled to prevent redirects from HttpClients to e.g. the HTTPS access-page on the device.
                AllowAutoRedirect = false,
                // To avoid the limitations of ServicePointManager.DefaultConnectionLimit we define the accepted incoming connections per server here.
                // This setting only applies for calls to the same host (endpoint) where the additional connections are idle. Connection pooling
                // and reuse remains enabled for active connections, this means that when additional connections are required they are
                // created and handled by the port/socket pool along side the original connection.
                MaxConnectionsPerServer = 2
            }));

            // Register the custom message handler
            services.AddTransient<BranenorDelegatingHandler>();

            // Create an HttpClient instance to pass around to services using the services.AddHttpClient()
            // Explicitly attach a custom message handler
            services.AddHttpClient(ServiceCollectionHelper.GetHttpClientName())
                .ConfigurePrimaryHttpMessageHandler(sp => BranenorDelegatingHandler.CreatePrimaryHandler(sp.GetRequiredService<Func<HttpClientHandler>>()()))
                .AddHttpMessageHandler<BranenorDelegatingHandler>();

            return services;
        }
    }
}
