/*
 * Answers an HTTP 401 challenge by putting a default Authorization header on the shared
 * HttpClient. TryAddAuthorizationHeader checks the status, refuses to answer a second time, and
 * asks CreateAuthorizationHeader for a header, which prefers Digest over Basic among the
 * WWW-Authenticate values. For Digest, HandleDigestChallenge reads realm, nonce, qop and an
 * optional opaque through TryGetVariableFromChallenge, then hashes them with the failed request's
 * method and path. The header stays on the client, so every later request sent through it carries
 * the header as well.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;

namespace IxtaLin.Cgi.Private
{
    internal static class AuthorizationHeaderValue
    {
        /// <summary>
        /// Uses an encoder without a byte order mark, so the hashed and Base64 strings contain only
        /// the credential bytes.
        /// </summary>
        private static readonly UTF8Encoding Utf8Encoding = new UTF8Encoding(false);

        /// <summary>
        /// Extracts the supported authentication methods from the www-authentication header parameter.
        /// </summary>
        /// <param name="httpResponseMessage">The http response message containing the www-authentication header.</param>
        /// <param name="httpClient">The http client.</param>
        /// <param name="branenorDevice">Device information with credentials</param>
        /// <returns>True if the authorization header has been updated, otherwise false.</returns>
        public static bool TryAddAuthorizationHeader(HttpResponseMessage httpResponseMessage, HttpClient httpClient, BranenorDevice branenorDevice)
        {
            if (httpResponseMessage.StatusCode == HttpStatusCode.Unauthorized)
            {
                // A header already on the client means the one that was sent has been rejected, so
                // this 401 is reported as invalid credentials instead of being answered again.
                if (httpClient.DefaultRequestHeaders.Authorization != null)
                {
                    throw new InvalidCredentialsException(httpResponseMessage.ReasonPhrase, null, null);
                }

                // A null result means the device offered neither scheme; the method then falls
                // through and returns false.
                AuthenticationHeaderValue authorization = CreateAuthorizationHeader(httpResponseMessage, branenorDevice.Credentials);
                if (authorization != null)
                {
                    // A return of true tells the caller that a retry on this client will now carry
                    // credentials.
                    httpClient.DefaultRequestHeaders.Authorization = authorization;
                    return true;
                }
            }

            Log.Debug("Response does not have status code 401 (Unauthorized)");
            return false;
        }

        /// <summary>
        /// Builds the answer to a 401 challenge: Digest when the device offers it, else Basic;
        /// null when it offers neither.
        /// </summary>
        internal static AuthenticationHeaderValue CreateAuthorizationHeader(HttpResponseMessage httpResponseMessage, NetworkCredential credentials)
        {
            var wwwAuthenticateHeaders = httpResponseMessage.Headers.WwwAuthenticate;
            // Scheme names are compared case-insensitively, and Digest wins whenever it is
            // present, even if Basic is offered as well.
            var digestAuthenticationHeaderValue =
                wwwAuthenticateHeaders.FirstOrDefault(x => x.Scheme.Equals("DIGEST", StringComparison.OrdinalIgnoreCase));
            var basicAuthenticationHeaderValue =
                wwwAuthenticateHeaders.FirstOrDefault(x => x.Scheme.Equals("BASIC", StringComparison.OrdinalIgnoreCase));

            if (digestAuthenticationHeaderValue != null)
            {
                var parameter = HandleDigestChallenge(httpResponseMessage, credentials, digestAuthenticationHeaderValue);
                return new AuthenticationHeaderValue(digestAuthenticationHeaderValue.Scheme, parameter);
            }

            if (basicAuthenticationHeaderValue != null)
            {
                // The value is Base64 of the UTF-8 string "user:password"; user "a" with password
                // "b" gives "YTpi".
                var basicAuthenticationValue = Convert.ToBase64String(Utf8Encoding.GetBytes($"{credentials.UserName}:{credentials.Password}"));
                return new AuthenticationHeaderValue(basicAuthenticationHeaderValue.Scheme, basicAuthenticationValue);
            }

            return null;
        }

        private static string HandleDigestChallenge(HttpResponseMessage httpResponseMessage, NetworkCredential credentials, AuthenticationHeaderValue digestAuthenticationHeaderValue)
        {
            string GenerateMd5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    // Each hash byte becomes two lowercase hex digits, so every hash is a
                    // 32-character string.
                    return string.Concat(md5.ComputeHash(Utf8Encoding.GetBytes(input)).Select(@as => @as.ToString("x2", CultureInfo.InvariantCulture)));
                }
            }

            var realmHeaderFound = TryGetVariableFromChallenge("realm", digestAuthenticationHeaderValue.Parameter, out string realm);
            var nonceHeaderFound = TryGetVariableFromChallenge("nonce", digestAuthenticationHeaderValue.Parameter, out string nonce);
            var qopHeaderFound = TryGetVariableFromChallenge("qop", digestAuthenticationHeaderValue.Parameter, out string qop);

            // All three values must appear in double quotes; a challenge that lacks any of them
            // throws, and the response headers go into the message.
            if (!realmHeaderFound || !nonceHeaderFound || !qopHeaderFound)
            {
                throw new HttpRequestException($"Wrong parameters supplied in response. Response headers: {httpResponseMessage.Headers}");
            }

            using (var rng = RandomNumberGenerator.Create())
            {
                // The client nonce is the decimal text of a random integer from 123400 up to, but
                // not including, 9999999.
                var cnonce = RandomNumberGenerator.GetInt32(123400, 9999999).ToString(CultureInfo.InvariantCulture);
                var ha1 = GenerateMd5Hash($"{credentials.UserName}:{realm}:{credentials.Password}");
                // The digest URI is the request target (path and query), as the device sees it.
                var digestUri = httpResponseMessage.RequestMessage.RequestUri.PathAndQuery;
                // HA2 hashes the method and the path of the request that drew the 401, for example
                // "GET:/cgi/x?y=1", so the header matches a retry of that same request.
                var ha2 = GenerateMd5Hash(
                    FormattableString.Invariant(
                        $"{httpResponseMessage.RequestMessage.Method}:{digestUri}"));
                // Formatting 1 with "00000000" gives the nonce count "00000001", the same fixed
                // value that the header below sends; qop goes in exactly as the device sent it.
                var response = GenerateMd5Hash(FormattableString.Invariant(
                    $"{ha1}:{nonce}:{1:00000000}:{cnonce}:{qop}:{ha2}"));
                var parameter = FormattableString.Invariant($"username=\"{credentials.UserName}\", realm=\"{realm}\", nonce=\"{nonce}\", uri=\"{digestUri}\", ") +
                                FormattableString.Invariant($"algorithm=\"MD5\", qop=\"{qop}\", nc={1:00000000}, cnonce=\"{cnonce}\", ") +
                                $"response=\"{response}\"";
                // opaque is echoed back only when the challenge carried one.
                if (TryGetVariableFromChallenge("opaque", digestAuthenticationHeaderValue.Parameter, out string opaque))
                {
                    parameter += $", opaque=\"{opaque}\"";
                }

                Log.Debug(Txt.I($"Generated response header string for digest response in realm: {realm}"));

                return parameter;
            }
        }

        internal static bool TryGetVariableFromChallenge(string challengeName, string fullHeaderValue, out string value)
        {
            // Only double-quoted values match, and the first occurrence wins: for "nonce" and
            // 'realm="cam", nonce="ab1"' the value is "ab1", and empty quotes give an empty string
            // with true.
            var expression = new Regex(challengeName + "=\"([^\"]*)\"");

            var match = expression.Match(fullHeaderValue);
            if (match.Success)
            {
                value = match.Groups[1].Value;
                return true;
            }

            // When nothing matches, value is an empty string, never null.
            value = string.Empty;
            return false;
        }
    }
}
