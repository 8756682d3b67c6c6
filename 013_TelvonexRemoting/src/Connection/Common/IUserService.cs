/*
 * Declares a boolean administrator check and two ways to get a WindowsIdentity. One takes domain,
 * user and password; the other takes HttpListener basic credentials.
 */
using System.Net;
using System.Security.Principal;

namespace Telvonex.Remoting.Connection.Common
{
    internal interface IUserService
    {
        bool IsUserAdministrator();
        WindowsIdentity GetIdentity(string domainName, string userName, string password);
        WindowsIdentity GetIdentity(HttpListenerBasicIdentity basicIdentity);
    }
}
