/*
 * Answers two Windows account questions. One is whether the current process user is in the
 * built-in Administrators role, a result cached after the first check. The other is which
 * WindowsIdentity belongs to a name and password, found by calling LogonUser through P/Invoke.
 * Logon failures surface as InvalidCredentialException carrying the Win32 error message.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication;
using System.Security.Permissions;
using System.Security.Principal;

namespace Telvonex.Remoting.Connection.Common
{
    internal class UserService : IUserService
    {
        private readonly Lazy<bool> isAdmin = new Lazy<bool>(IsAdmin);

        #region LogonUser
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername, string lpszDomain, string lpszPassword, int logonType, int logonProvider, ref IntPtr token);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool CloseHandle(IntPtr handle);
        #endregion

        public bool IsUserAdministrator()
        {
            return isAdmin.Value;
        }

        public WindowsIdentity GetIdentity(HttpListenerBasicIdentity basicIdentity)
        {
            string domainName = null;
            string userName = basicIdentity.Name;
            string password = basicIdentity.Password;
            var userNameParts = basicIdentity.Name.Split('\\', '/');
            if (userNameParts.Length == 2)
            {
                domainName = userNameParts[0];
                userName = userNameParts[1];
            }
               
            return GetIdentity(domainName, userName, password);
        }

        public WindowsIdentity GetIdentity(string domainName, string userName, string password)
        {
            try
            {
                var token = IntPtr.Zero;
                // SetLastError on the import lets GetLastWin32Error read the failure code, which
                // becomes a Win32Exception and then an InvalidCredentialException below.
                if (!LogonUser(userName, domainName, password, 3, 0, ref token))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var identity = new WindowsIdentity(token);
                CloseHandle(token);

                return identity;
            }
            catch (Win32Exception e)
            {
                throw new InvalidCredentialException(e.Message, e);
            }
        }

        private static bool IsAdmin()
        {
            try
            {
                // Any exception here, UnauthorizedAccessException included, yields false, so a
                // failed check reads as not an administrator, and the Lazy keeps that result.
                var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
