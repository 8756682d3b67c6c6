/*
 * Logs a Windows account on with a plain name and password through the native LogonUser call and
 * returns a WindowsIdentity for it, turning native failures into InvalidCredentialException. A
 * combined name is first split into domain and user. It also reports, computed once per instance,
 * whether the current process identity is in the Administrators role.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Authentication;
using System.Security.Permissions;
using System.Security.Principal;

namespace Telvonex.Remoting.Private.Common
{
    internal class UserService : IUserService
    {
        /// <summary>
        /// Lazy runs IsAdmin at most once per instance, on the first IsUserAdministrator call.
        /// </summary>
        private readonly Lazy<bool> isAdmin = new Lazy<bool>(IsAdmin);
        
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool LogonUser(string lpszUsername,
            string lpszDomain,
            string lpszPassword,
            int logonType,
            int logonProvider,
            ref IntPtr token);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool CloseHandle(IntPtr handle);

        public bool IsUserAdministrator()
        {
            return isAdmin.Value;
        }

        public WindowsIdentity GetIdentity(HttpListenerBasicIdentity basicIdentity)
        {
            string domainName = null;
            string userName = basicIdentity.Name;
            string password = basicIdentity.Password;

            // Either separator works, but only exactly two parts split: "CORP\alice" gives domain
            // CORP and user alice, while "a\b\c" passes the whole name with a null domain.
            string[] parts = basicIdentity.Name.Split('\\', '/');
            if (parts.Length == 2)
            {
                domainName = parts[0];
                userName = parts[1];
            }

            return GetIdentity(domainName, userName, password);
        }

        [PermissionSet(SecurityAction.Demand, Name="FullTrust")]
        public WindowsIdentity GetIdentity(string domainName, string userName, string password)
        {
            try
            {
                IntPtr tokenHandle = IntPtr.Zero;

                // A false return becomes a Win32Exception carrying the last native error, which
                // SetLastError on the import keeps available.
                if (!LogonUser(userName, domainName, password, 0x00000003, 0, ref tokenHandle))
                    throw new Win32Exception(Marshal.GetLastWin32Error());

                var identity = new WindowsIdentity(tokenHandle);

                // The identity is built from the token before the native handle is closed.
                CloseHandle(tokenHandle);
                return identity;
            }
            catch (Win32Exception e)
            {
                // Callers see InvalidCredentialException with the native message and the original
                // as inner exception.
                throw new InvalidCredentialException(e.Message, e);
            }
        }

        private static bool IsAdmin()
        {
            // Any failure while querying the role counts as not an administrator.
            try
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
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
