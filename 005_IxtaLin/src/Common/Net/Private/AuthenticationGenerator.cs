/*
 * Puts the static authentication manager behind a replaceable interface.
 */
using System.Net;

namespace IxtaLin.Common.Net.Private
{
    internal class AuthenticationGenerator : IAuthenticationGenerator
    {
        public Authorization Generate(string challenge, WebRequest request, ICredentials credentials)
        {
            // Returns null when no registered module can answer the challenge.
            return AuthenticationManager.Authenticate(challenge, request, credentials);
        }
    }
}
