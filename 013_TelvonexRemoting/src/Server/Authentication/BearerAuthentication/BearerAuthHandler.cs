/*
 * Authenticates requests carrying a Bearer Authorization header. Any header beginning with "Bearer
 * " succeeds, and the text after that prefix is stored as the Token of a BearerTokenIdentity.
 * Missing headers and other schemes get NoResult.
 */
using System.Security.Principal;
using System.Text.Encodings.Web;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Telvonex.Remoting.Server.Authentication.BearerAuthentication;

public class BearerAuthHandler : AuthenticationHandler<BearerAuthOptions>
{
    /// <summary>
    /// The prefix includes the trailing space, so a header of just "Bearer" does not match and gets
    /// NoResult.
    /// </summary>
    private readonly string bearerAuthHeader = "Bearer ";

    public BearerAuthHandler([NotNull] IOptionsMonitor<BearerAuthOptions> options,
                                   [NotNull] ILoggerFactory loggerFactory,
                                   [NotNull] UrlEncoder encoder)
        : base(options, loggerFactory, encoder)
    {
    }

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        var authHeader = Request.Headers.Authorization.FirstOrDefault();
        // The match ignores case, so "bearer abc" also succeeds with token "abc".
        if (authHeader == null || !authHeader.StartsWith(bearerAuthHeader, StringComparison.OrdinalIgnoreCase))
        {
            return Task.FromResult(AuthenticateResult.NoResult());
        }

        // The ticket uses the configured scheme name, whereas the Basic processor hard-codes
        // "Basic".
        return Task.FromResult(AuthenticateResult
                                  .Success(new AuthenticationTicket(
                                                                    new GenericPrincipal(new BearerTokenIdentity(authHeader
                                                                                                                     .Substring(bearerAuthHeader
                                                                                                                        .Length)),
                                                                                         null),
                                                                    Scheme.Name)));
    }
}
