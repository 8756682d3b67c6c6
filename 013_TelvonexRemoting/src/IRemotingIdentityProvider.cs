using System.Net;
using System.Security.Principal;

namespace Telvonex.Remoting
{
    /// <summary>
    /// Can be implemented by advanced remoting services to implement a custom identity provider.
    /// </summary>
    public interface IRemotingIdentityProvider
    {
        /// <summary>
        /// Called by remoting services to extract the identity of a user.
        /// </summary>
        /// <returns>The provided user identity or null if the identity cannot be parsed from the HTTP context.</returns>
        IIdentity TryGetIdentity(HttpListenerContext httpContext);
    }
}
