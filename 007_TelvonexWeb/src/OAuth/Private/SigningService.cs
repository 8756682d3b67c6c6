/*
 * Each public method first builds the five shared protocol parameters with a fresh timestamp and
 * nonce, then adds its own step's parameters: oauth_callback for temporary credentials,
 * oauth_token and oauth_verifier for token credentials, and oauth_token alone for an ordinary
 * signed request. The list is normalized together with the URL's query and handed to the signature
 * service, and the returned signature is percent-encoded before it goes into the SignatureRequest.
 * The same list, in insertion order, is rendered as the header string, while the signature travels
 * as its own SignatureRequest argument. Every call draws a new timestamp and nonce, so two
 * requests built from the same inputs differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Telvonex.Core.Contracts;

namespace Telvonex.Web.OAuth.Private
{
    /// <summary>
    /// Builds OAuth 1.0a HMAC-SHA1 signed requests: the oauth_* protocol parameters and the
    /// request URL's query go into the normalized parameter string that is signed; the protocol
    /// parameters alone go into the Authorization header.
    /// </summary>
    internal class SigningService : ISigningService
    {
        /// <summary>
        /// This value is sent both as oauth_signature_method and as a separate SignatureRequest
        /// argument, so the two always agree.
        /// </summary>
        private const string SignatureMethod = "HMAC-SHA1";
        private const string Version = "1.0";

        private readonly ITimeStampGenerator timeStampGenerator;
        private readonly INonceGenerator nonceGenerator;
        private readonly IOAuthUrlService oAuthUrlService;
        private readonly ISignatureService signatureService;

        public SigningService(ITimeStampGenerator timeStampGenerator,
                              INonceGenerator nonceGenerator,
                              IOAuthUrlService oAuthUrlService,
                              ISignatureService signatureService)
        {
            this.timeStampGenerator = timeStampGenerator;
            this.nonceGenerator = nonceGenerator;
            this.oAuthUrlService = oAuthUrlService;
            this.signatureService = signatureService;
        }

        /// <summary>
        /// Signs a request made with token credentials that have already been obtained.
        /// </summary>
        public SignatureRequest CreateSigningRequest(HttpMethod method, Uri requestTokenUrl, ClientCredentials clientCredentials, TokenCredentials tokenCredentials)
        {
            Parameter.RequiresNotNull(requestTokenUrl);
            Parameter.RequiresNotNull(clientCredentials);
            Parameter.RequiresNotNull(tokenCredentials);

            var (timeStamp, nonce, parameters) = CreateProtocolParameters(clientCredentials);
            parameters.Add(new QueryParameter("oauth_token", tokenCredentials.Token));

            // Normalization has to see the full parameter list, so oauth_token must be added
            // before this call.
            var signature = signatureService.GenerateSignature(method, requestTokenUrl, clientCredentials, tokenCredentials, Normalize(parameters, requestTokenUrl));
            return new SignatureRequest(requestTokenUrl, method, clientCredentials, tokenCredentials, SignatureMethod,
                                        oAuthUrlService.UrlEncode(signature), timeStamp, nonce, Version, ToHeader(parameters));
        }

        /// <summary>
        /// A null verifier is not rejected here; UrlEncode turns its value into an empty string in
        /// both the signed string and the header.
        /// </summary>
        public SignatureRequest CreateSigningRequestForTokenCredentials(HttpMethod method, Uri requestTokenUrl, ClientCredentials clientCredentials, TemporaryCredentials temporaryCredentials,
            string verifier)
        {
            Parameter.RequiresNotNull(requestTokenUrl);
            Parameter.RequiresNotNull(clientCredentials);
            Parameter.RequiresNotNull(temporaryCredentials);

            var (timeStamp, nonce, parameters) = CreateProtocolParameters(clientCredentials);
            parameters.Add(new QueryParameter("oauth_token", temporaryCredentials.Token));
            parameters.Add(new QueryParameter("oauth_verifier", verifier));

            var signature = signatureService.GenerateSignature(method, requestTokenUrl, clientCredentials, temporaryCredentials, Normalize(parameters, requestTokenUrl));
            return new SignatureRequest(requestTokenUrl, method, clientCredentials, temporaryCredentials, SignatureMethod,
                                        oAuthUrlService.UrlEncode(signature), timeStamp, nonce, Version, ToHeader(parameters), verifier);
        }

        public SignatureRequest CreateSigningRequestForTemporaryCredentials(HttpMethod httpMethod, Uri requestUrl, ClientCredentials credentials, Uri callbackUrl)
        {
            Parameter.RequiresNotNull(requestUrl);
            Parameter.RequiresNotNull(credentials);

            var (timeStamp, nonce, parameters) = CreateProtocolParameters(credentials);
            // "oob" (out of band) is OAuth's value for a client that takes the verifier by hand.
            parameters.Add(new QueryParameter("oauth_callback", callbackUrl?.ToString() ?? "oob"));

            // No token exists yet at this step, so the signature overload without OAuth
            // credentials is used.
            var signature = signatureService.GenerateSignature(httpMethod, requestUrl, credentials, Normalize(parameters, requestUrl));
            return new SignatureRequest(requestUrl, httpMethod, credentials, SignatureMethod,
                                        oAuthUrlService.UrlEncode(signature), timeStamp, nonce, Version, ToHeader(parameters));
        }

        /// <summary>
        /// The returned list is mutable so that callers can append their own parameters. The
        /// timestamp and nonce are also returned separately, because SignatureRequest takes them as
        /// arguments.
        /// </summary>
        private (string TimeStamp, string Nonce, List<QueryParameter> Parameters) CreateProtocolParameters(ClientCredentials clientCredentials)
        {
            var timeStamp = timeStampGenerator.GenerateTimeStamp();
            var nonce = nonceGenerator.GenerateNonce();
            var parameters = new List<QueryParameter>
            {
                new QueryParameter("oauth_consumer_key", clientCredentials.Identifier),
                new QueryParameter("oauth_nonce", nonce),
                new QueryParameter("oauth_signature_method", SignatureMethod),
                new QueryParameter("oauth_timestamp", timeStamp),
                new QueryParameter("oauth_version", Version)
            };
            return (timeStamp, nonce, parameters);
        }

        // See https://oauth.net/core/1.0a/#rfc.section.9.1.1
        private string Normalize(IEnumerable<QueryParameter> parameters, Uri url)
        {
            // Names and values are encoded first and then sorted by encoded name, with ties broken
            // by encoded value, using ordinal comparison so that culture cannot change the order;
            // for example, a=2, a=10 and oauth_nonce=x come out as a=10&a=2&oauth_nonce=x.
            var all = parameters.Concat(ParseQuery(url.Query))
                                .Select(p => new QueryParameter(oAuthUrlService.UrlEncode(p.Name), oAuthUrlService.UrlEncode(p.Value)))
                                .OrderBy(p => p.Name, StringComparer.Ordinal)
                                .ThenBy(p => p.Value, StringComparer.Ordinal);
            return string.Join("&", all.Select(p => p.Name + "=" + p.Value));
        }

        /// <summary>
        /// Splits the URL query into decoded pairs: a pair without '=' gets an empty value, empty
        /// segments from '&amp;&amp;' are dropped, and an empty query yields nothing. For example,
        /// '?a=1&amp;b&amp;c=x%20y+z' gives a=1, b='' and c='x y z'.
        /// </summary>
        private static IEnumerable<QueryParameter> ParseQuery(string query)
        {
            foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var index = pair.IndexOf('=');
                var name = index < 0 ? pair : pair.Substring(0, index);
                var value = index < 0 ? string.Empty : pair.Substring(index + 1);
                // '+' becomes a space before unescaping, so an encoded %2B still decodes to a
                // literal plus sign.
                yield return new QueryParameter(Uri.UnescapeDataString(name.Replace('+', ' ')), Uri.UnescapeDataString(value.Replace('+', ' ')));
            }
        }

        private string ToHeader(IEnumerable<QueryParameter> parameters)
        {
            // Each value is encoded and double-quoted, for example oauth_version="1.0", and the
            // pairs are joined by commas with no spaces.
            return string.Join(",", parameters.Select(p => oAuthUrlService.UrlEncode(p.Name) + "=\"" + oAuthUrlService.UrlEncode(p.Value) + "\""));
        }
    }
}
