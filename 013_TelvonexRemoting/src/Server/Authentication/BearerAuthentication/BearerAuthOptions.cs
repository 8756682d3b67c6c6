/*
 * Options type for the Bearer scheme that adds nothing to the base options.
 */
using Microsoft.AspNetCore.Authentication;

namespace Telvonex.Remoting.Server.Authentication.BearerAuthentication;

public class BearerAuthOptions : AuthenticationSchemeOptions
{
}
