using System;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// The server refused an NTLM token (it accepts Kerberos only); sent back to the client by type
    /// name and rebuilt there through the exception whitelist.
    /// </summary>
    public class NtlmAuthenticationRejectedException : Exception
    {
        public NtlmAuthenticationRejectedException(string message) : base(message)
        {
        }
    }
}
