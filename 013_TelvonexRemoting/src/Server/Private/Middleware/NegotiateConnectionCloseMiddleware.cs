/*
 * For requests whose Authorization header uses the Negotiate or NTLM scheme, marks the response to
 * close the connection unless the status is 401. The request is always passed on to the next
 * middleware.
 */
using Microsoft.AspNetCore.Http;

namespace Telvonex.Remoting.Server.Private.Middleware;

internal class NegotiateConnectionCloseMiddleware : IMiddleware
{
    private const string NegotiateAuthHeader = "Negotiate ";

    public async Task InvokeAsync(HttpContext context, RequestDelegate next)
    {
        var authorizationHeader = context.Request.Headers.Authorization.FirstOrDefault();
        if (authorizationHeader != null
            && (authorizationHeader.StartsWith(NegotiateAuthHeader, StringComparison.OrdinalIgnoreCase)
                || authorizationHeader.StartsWith("NTLM ", StringComparison.OrdinalIgnoreCase)))
        {
            // The callback runs just before the headers are sent, when the final status is known.
            // A 401 is left without the close header, keeping the connection-bound handshake on
            // the same connection.
            context.Response.OnStarting(() =>
            {
                if (context.Response.StatusCode != 401)
                {
                    context.Response.Headers.Connection = "close";
                }

                return Task.CompletedTask;
            });
        }

        await next.Invoke(context);
    }
}
