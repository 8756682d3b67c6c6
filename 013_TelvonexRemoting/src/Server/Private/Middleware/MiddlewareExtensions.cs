/*
 * Registers NegotiateConnectionCloseMiddleware as a singleton and adds it to the pipeline. Because
 * it implements IMiddleware it is resolved from the container, so both calls are needed.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace Telvonex.Remoting.Server.Private.Middleware;

internal static class MiddlewareExtensions
{
    public static IServiceCollection AddRemotingMiddleware(this IServiceCollection services)
    {
        services.AddSingleton<NegotiateConnectionCloseMiddleware>();
        return services;
    }

    public static IApplicationBuilder UseRemotingMiddleware(this IApplicationBuilder app)
    {
        app.UseMiddleware<NegotiateConnectionCloseMiddleware>();
        return app;
    }
} // class
