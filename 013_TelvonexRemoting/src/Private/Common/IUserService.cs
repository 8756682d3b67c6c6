/*
 * Checks for administrator rights and obtains a Windows identity either from a domain, user name
 * and password or from HTTP listener basic credentials.
 */
using System.Net;
using System.Security.Principal;

namespace Telvonex.Remoting.Private.Common 
{  
    interface IUserService
    {
        bool IsUserAdministrator();
        WindowsIdentity GetIdentity(string domainName, string userName, string password);
        WindowsIdentity GetIdentity(HttpListenerBasicIdentity basicIdentity);
    }
}
