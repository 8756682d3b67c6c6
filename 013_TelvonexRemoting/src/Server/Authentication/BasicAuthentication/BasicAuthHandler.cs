/*
 * Authentication handler for the Basic scheme. It reads the request's Authorization header and
 * hands it to BasicAuthProcessor. It returns that result as an already completed task.
 */
using System.Text.Encodings.Web;
using Telvonex.Remoting.Server.Authentication.BasicAuthentication.Private;
using JetBrains.Annotations;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Telvonex.Remoting.Server.Authentication.BasicAuthentication;

public class BasicAuthHandler : AuthenticationHandler<BasicAuthOptions>
{
    public BasicAuthHandler([NotNull] IOptionsMonitor<BasicAuthOptions> options,
                            [NotNull] ILoggerFactory loggerFactory,
                            [NotNull] UrlEncoder encoder)
        : base(options, loggerFactory, encoder)
    {
    }

    /// <summary>
    /// Only the first Authorization value is examined. A missing header gives null, which Process
    /// turns into NoResult.
    /// </summary>
    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
        => Task.FromResult(BasicAuthProcessor
                              .Process(Request.Headers.Authorization.FirstOrDefault()));
}
