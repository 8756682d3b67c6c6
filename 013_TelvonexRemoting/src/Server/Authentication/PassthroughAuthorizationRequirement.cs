/*
 * Authorization requirement that is its own handler and marks itself satisfied whenever it is
 * evaluated.
 */
using Microsoft.AspNetCore.Authorization;

namespace Telvonex.Remoting.Server.Authentication;

public class PassthroughAuthorizationRequirement : IAuthorizationHandler, IAuthorizationRequirement
{
    public Task HandleAsync(AuthorizationHandlerContext context)
    {
        context.Succeed(this);
        return Task.CompletedTask;
    }
}
