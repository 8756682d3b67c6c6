/*
 * Computes OAuth 1.0a HMAC-SHA1 signatures. Both overloads build the key from the URL-encoded
 * client shared secret and a token secret joined by '&'. They sign a base string made of the
 * method, the query-free URL and the encoded parameters, and return the Base64 HMAC. The first
 * overload uses an empty token secret, and the second uses the secret of the given OAuth
 * credentials.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

using Telvonex.Core.Contracts;

namespace Telvonex.Web.OAuth.Private
{
    internal class SignatureService : ISignatureService
    {
        private static readonly CompositeFormat HmacKeyFormat = CompositeFormat.Parse("{0}&{1}");
        private static readonly CompositeFormat SignaturePartFormat = CompositeFormat.Parse("{0}&");

        private readonly IOAuthUrlService oAuthUrlService;

        public SignatureService(IOAuthUrlService oAuthUrlService)
        {
            this.oAuthUrlService = oAuthUrlService;
        }

        // See https://oauth.net/core/1.0a/#anchor10

        public string GenerateSignature(System.Net.Http.HttpMethod method, Uri url, ClientCredentials credentials, string queryParameters)
        {
            // With an empty token secret, the key is the encoded client secret followed by a bare
            // '&'.
            var tokenSecret = string.Empty;
            using var hashAlgorithm = GetSecurityAlgorithm(oAuthUrlService.UrlEncode(credentials.SharedSecret), tokenSecret);
            return ComputeHash(hashAlgorithm, GenerateSignatureBase(method.ToString(), url, queryParameters));
        }

        public string GenerateSignature(System.Net.Http.HttpMethod method, Uri url, ClientCredentials clientCredentials, OAuthCredentials credentials, string queryParameters)
        {
            using var hashAlgorithm = GetSecurityAlgorithm(oAuthUrlService.UrlEncode(clientCredentials.SharedSecret), oAuthUrlService.UrlEncode(credentials.Secret));
            return ComputeHash(hashAlgorithm, GenerateSignatureBase(method.ToString(), url, queryParameters));
        }

        private static HMACSHA1 GetSecurityAlgorithm(string sharedSecret, string secret)
        {
            // The caller owns the returned HMAC and must dispose it. Key bytes come from ASCII
            // encoding, so any non-ASCII character left after URL encoding becomes '?'.
            var hashAlgorithm = new HMACSHA1
            {
                Key = Encoding.ASCII.GetBytes(string.Format(CultureInfo.InvariantCulture, HmacKeyFormat, sharedSecret, secret))
            };
            return hashAlgorithm;
        }

        private string GenerateSignatureBase(string httpMethod, Uri url, string normalizedRequestParameters)
        {
            var signatureBase = new StringBuilder();
            // The result is METHOD&url&params, for example POST&https%3A%2F%2Fh%2Fp&a%3D1. The
            // query is cut at '?', so query values must already be in normalizedRequestParameters.
            signatureBase.AppendFormat(CultureInfo.InvariantCulture, SignaturePartFormat, httpMethod.ToUpper(CultureInfo.InvariantCulture));
            signatureBase.AppendFormat(CultureInfo.InvariantCulture, SignaturePartFormat, oAuthUrlService.UrlEncode(url.ToString().Split('?')[0]));
            // The parameter string is encoded as a whole, so its own '=' and '&' become %3D and
            // %26. That leaves the two separators as the only raw '&' characters.
            signatureBase.AppendFormat(CultureInfo.InvariantCulture, "{0}", oAuthUrlService.UrlEncode(normalizedRequestParameters));

            return signatureBase.ToString();
        }

        private static string ComputeHash(HashAlgorithm hashAlgorithm, string data)
        {
            Parameter.RequiresNotNull(hashAlgorithm);
            // The base string always contains at least two '&', so this check cannot fail on
            // output from GenerateSignatureBase.
            Parameter.RequiresNotNullOrWhiteSpace(data);

            var dataBuffer = Encoding.ASCII.GetBytes(data);
            var hashBytes = hashAlgorithm.ComputeHash(dataBuffer);

            // The 20-byte HMAC-SHA1 output becomes a 28-character Base64 string ending in one '='.
            return Convert.ToBase64String(hashBytes);
        }
    }
}
