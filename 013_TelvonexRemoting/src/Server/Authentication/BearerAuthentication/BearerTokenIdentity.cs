/*
 * Claims identity of authentication type "Bearer", so it counts as authenticated, holding the raw
 * header token.
 */
using System.Security.Claims;

namespace Telvonex.Remoting.Server.Authentication.BearerAuthentication;

public class BearerTokenIdentity : ClaimsIdentity
{
    public BearerTokenIdentity(string token) : base("Bearer")
    {
        Token = token;
    }

    public string Token { get; private set; }
}
