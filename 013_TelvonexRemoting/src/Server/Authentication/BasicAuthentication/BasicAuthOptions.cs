/*
 * Options type for the Basic scheme that adds nothing to the base options.
 */
using Microsoft.AspNetCore.Authentication;

namespace Telvonex.Remoting.Server.Authentication.BasicAuthentication;

public class BasicAuthOptions : AuthenticationSchemeOptions
{
}
