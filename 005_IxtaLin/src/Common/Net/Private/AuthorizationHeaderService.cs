/*
 * Answers an HTTP authentication failure by writing an Authorization header, built from the
 * server's WWW-Authenticate challenge, into the given request headers. A request that already
 * carried Authorization is taken as refused, and a fresh 401 WebException wrapping the original is
 * thrown instead of trying again. With no challenge, or no authorization produced for it, the
 * original exception is rethrown.
 */
using System.Linq;
using System.Net;

namespace IxtaLin.Common.Net.Private
{
    internal class AuthorizationHeaderService : IAuthorizationHeaderService
    {
        private readonly IAuthenticationGenerator authenticationGenerator;

        public AuthorizationHeaderService(
            IAuthenticationGenerator authenticationGenerator)
        {
            this.authenticationGenerator = authenticationGenerator;
        }

        public void AddAuthorizationHeaderOrThrow(WebHeaderCollection headers,
                                                  WebException exception,
                                                  WebRequest webRequest,
                                                  HttpWebResponse response,
                                                  ICredentials credentials)
        {
            // Checking this first prevents a loop: credentials already sent and rejected are not
            // answered a second time.
            if (AuthorizationHeaderExists(headers))
            {
                throw new WebException("The remote server returned an error: (401) Unauthorized",
                                       exception,
                                       WebExceptionStatus.ProtocolError,
                                       response);
            }

            var challengeResponse = response.Headers[HttpResponseHeader.WwwAuthenticate];
            if (string.IsNullOrEmpty(challengeResponse) == false)
            {
                var authenticationAuthorization =
                    authenticationGenerator.Generate(challengeResponse, webRequest, credentials);
                if (authenticationAuthorization != null)
                {
                    headers.Set(HttpRequestHeader.Authorization, authenticationAuthorization.Message);
                    return;
                }
            }

            throw exception;
        }

        public static bool AuthorizationHeaderExists(WebHeaderCollection headers)
        {
            // Matches the key name exactly and case-sensitively against the enum name
            // Authorization.
            return headers.AllKeys.Any(key => key.Equals(HttpRequestHeader.Authorization.ToString(), System.StringComparison.Ordinal));
        }
    }
}
