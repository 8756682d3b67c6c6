/*
 * Turns an Authorization header value into an authentication result. A missing or non-Basic header
 * gives no result, and undecodable credentials fail. Otherwise the decoded user name and password
 * become the identity of a ticket under the Basic scheme.
 */
using System.Net;
using System.Security.Principal;
using System.Text;
using Microsoft.AspNetCore.Authentication;

namespace Telvonex.Remoting.Server.Authentication.BasicAuthentication.Private;

internal static class BasicAuthProcessor
{
    private const string BasicAuthHeaderPrefix = "Basic ";
    private const string BasicAuthScheme = "Basic";

    public static AuthenticateResult Process(string? authHeader)
    {
        // The prefix check ignores case, so "basic xyz" is accepted. Other schemes get NoResult
        // rather than Fail, leaving the request simply unauthenticated by this scheme.
        if (authHeader == null || !authHeader.StartsWith(BasicAuthHeaderPrefix, StringComparison.OrdinalIgnoreCase))
            return AuthenticateResult.NoResult();
        if (!TryDecodeUsernameAndPassword(authHeader.Substring(BasicAuthHeaderPrefix.Length),
                                          out var username,
                                          out var password))
            return AuthenticateResult.Fail("Invalid header");

        // The principal is created with no roles.
        return AuthenticateResult.Success(new AuthenticationTicket(new GenericPrincipal(new HttpListenerBasicIdentity(username!,
                                                                                                                      password!),
                                                                                        null),
                                                                   BasicAuthScheme));
    }

    private static bool TryDecodeUsernameAndPassword(string base64EncodedCredentials, out string? username, out string? password)
    {
        username = null;
        password = null;
        
        try
        {
            var decodedCredentials = Encoding.UTF8.GetString(Convert.FromBase64String(base64EncodedCredentials));
            // Splits at the first colon only, so "user:pa:ss" gives user "user" and password
            // "pa:ss". An empty user or password still succeeds.
            var separatorIndex = decodedCredentials.IndexOf(':', StringComparison.Ordinal);
            if (separatorIndex < 0)
            {
                return false;
            }

            username = decodedCredentials.Substring(0, separatorIndex);
            password = decodedCredentials.Substring(separatorIndex + 1);
            return true;
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            return false;
        }
    }
}
