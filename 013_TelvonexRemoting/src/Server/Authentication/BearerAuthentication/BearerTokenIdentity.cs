using System.Security.Claims;

namespace Telvonex.Remoting.Server.Authentication.BearerAuthentication;

public class BearerTokenIdentity : ClaimsIdentity
{
    public BearerTokenIdentity(string token)
    {
        Token = token;
    }

    public string Token { get; private set; }
}
