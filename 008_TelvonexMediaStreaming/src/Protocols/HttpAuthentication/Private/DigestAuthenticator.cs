/*
 * Digest answers for one stored challenge are computed here. HA1 hashes user, realm and password,
 * and for MD5-sess is hashed again with the nonce and client nonce. HA2 hashes method and URI, and
 * the response hash combines HA1, the nonce and HA2, plus the count and client nonce when qop is
 * used. AuthenticationService keeps one instance per challenge, so the nonce count keeps rising
 * across calls.
 */
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    /// <summary>
    /// Answers a Digest challenge (RFC 2617): MD5 or MD5-sess, with qop=auth when the server
    /// offers it (a client nonce and a nonce count then go with each answer).
    /// </summary>
    internal class DigestAuthenticator : IAuthenticator
    {
        private readonly DigestAuthenticationChallenge challenge;
        private readonly IRandomSource randomSource;
        /// <summary>
        /// The count is raised atomically for each header, so concurrent calls get distinct counts,
        /// and the first header uses 1.
        /// </summary>
        private uint nonceCount;

        public DigestAuthenticator(DigestAuthenticationChallenge challenge, IRandomSource randomSource)
        {
            this.challenge = challenge;
            this.randomSource = randomSource;
        }

        public IAuthorizationHeader GenerateAuthorizationHeader(NetworkCredential credentials, string method, Uri uri)
        {
            var useQop = challenge.Qops.Contains(DigestAuthenticationQop.Auth);
            // A client nonce is needed for qop=auth and for MD5-sess. It is 8 random bytes written
            // as 16 lowercase hex digits, fresh for every header.
            var clientNonce = useQop || challenge.Algorithm == DigestAlgorithm.MD5Session
                ? Convert.ToHexString(randomSource.GetBytes(8)).ToLowerInvariant()
                : null;
            var count = Interlocked.Increment(ref nonceCount);

            var ha1 = Md5($"{credentials.UserName}:{challenge.Realm}:{credentials.Password}");
            if (challenge.Algorithm == DigestAlgorithm.MD5Session)
            {
                ha1 = Md5($"{ha1}:{challenge.Nonce}:{clientNonce}");
            }

            var ha2 = Md5($"{method}:{uri}");
            // With qop, the count is written as 8 lowercase hex digits, so a count of 26 gives
            // 0000001a.
            var response = useQop
                ? Md5(string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2:x8}:{3}:auth:{4}", ha1, challenge.Nonce, count, clientNonce, ha2))
                : Md5($"{ha1}:{challenge.Nonce}:{ha2}");

            return useQop
                ? new DigestAuthorizationHeader(credentials.UserName, challenge.Realm, challenge.Nonce, uri, response, challenge.Algorithm, clientNonce, DigestAuthenticationQop.Auth, count, challenge.Opaque)
                : new DigestAuthorizationHeader(credentials.UserName, challenge.Realm, challenge.Nonce, uri, response, challenge.Algorithm, challenge.Opaque);
        }

        private static string Md5(string text) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }
}
