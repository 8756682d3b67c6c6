/*
 * Carries everything needed to send one signed OAuth 1.0a request: the target URI, HTTP method,
 * client credentials, the oauth values and a pre-built parameter string. The three constructors
 * cover no token, a token, and a token plus a verifier PIN. The two longer ones chain to the first
 * and then check and set their extra fields. Properties are set only in constructors, and
 * GetAuthorizationHeader combines the stored parameters and signature into an Authorization header
 * value.
 */
using System;
using System.Globalization;
using System.Net.Http;

using Telvonex.Core.Contracts;

namespace Telvonex.Web.OAuth
{
    internal class SignatureRequest
    {
        public SignatureRequest(Uri requestUri,
            HttpMethod method,
            ClientCredentials clientCredentials,
            string signatureMethod,
            string signature,
            string timeStamp,
            string nonce,
            string version,
            string requestParameters)
        {
            Parameter.RequiresNotNull(requestUri);
            Parameter.RequiresNotNull(clientCredentials);
            Parameter.RequiresNotNullOrWhiteSpace(signatureMethod);
            Parameter.RequiresNotNullOrWhiteSpace(signature);
            Parameter.RequiresNotNullOrWhiteSpace(timeStamp);
            Parameter.RequiresNotNullOrWhiteSpace(nonce);
            Parameter.RequiresNotNullOrWhiteSpace(version);
            // GetAuthorizationHeader inserts requestParameters verbatim, so it has to already be
            // the formatted header parameter list.
            Parameter.RequiresNotNullOrWhiteSpace(requestParameters);

            RequestUri = requestUri;
            // The method is the only argument stored without a check.
            Method = method;
            ClientCredentials = clientCredentials;

            SignatureMethod = signatureMethod;
            Signature = signature;
            TimeStamp = timeStamp;
            Nonce = nonce;
            Version = version;
            RequestParameters = requestParameters;
        }

        /// <summary>
        /// Used when a token is present. The base constructor runs its checks first, and
        /// VerificationPin stays null.
        /// </summary>
        public SignatureRequest(Uri requestUri,
            HttpMethod method,
            ClientCredentials clientCredentials,
            OAuthCredentials credentials,
            string signatureMethod,
            string signature,
            string timeStamp,
            string nonce,
            string version,
            string requestParameters)
            : this(requestUri,
                method,
                clientCredentials,
                signatureMethod,
                signature,
                timeStamp,
                nonce,
                version,
                requestParameters)
        {
            Parameter.RequiresNotNull(credentials);
            Credentials = credentials;
        }

        /// <summary>
        /// Used for the token-credentials step. The base checks run first, then the credentials and
        /// PIN checks.
        /// </summary>
        public SignatureRequest(Uri requestUri,
            HttpMethod method,
            ClientCredentials clientCredentials,
            OAuthCredentials credentials,
            string signatureMethod,
            string signature,
            string timeStamp,
            string nonce,
            string version,
            string requestParameters,
            string verificationPin)
            : this(requestUri,
                method,
                clientCredentials,
                signatureMethod,
                signature,
                timeStamp,
                nonce,
                version,
                requestParameters)
        {
            Parameter.RequiresNotNull(credentials);
            Parameter.RequiresNotNullOrWhiteSpace(verificationPin);

            Credentials = credentials;
            VerificationPin = verificationPin;
        }
        public string RequestParameters { get; private set; }

        public Uri RequestUri { get; private set; }

        public HttpMethod Method { get; private set; }

        public ClientCredentials ClientCredentials { get; private set; }

        /// <summary>
        /// Stays null for objects built with the first constructor.
        /// </summary>
        public OAuthCredentials Credentials { get; private set; }

        public string SignatureMethod { get; private set; }

        public string Signature { get; private set; }

        public string TimeStamp { get; private set; }

        public string Nonce { get; private set; }

        public string Version { get; private set; }

        /// <summary>
        /// Set only by the constructor that takes a verification PIN; otherwise null.
        /// </summary>
        public string VerificationPin { get; private set; }

        public string GetAuthorizationHeader()
        {
            // Produces "OAuth " followed by the parameters, a comma and oauth_signature. For
            // example, parameters oauth_nonce="n" and signature abc= give OAuth
            // oauth_nonce="n",oauth_signature="abc=". The signature is inserted exactly as stored.
            return string.Format(CultureInfo.InvariantCulture,
                "{0} {1},{2}=\"{3}\"",
                "OAuth",
                RequestParameters,
                "oauth_signature",
                Signature);
        }

        public override string ToString()
        {
            return GetAuthorizationHeader();
        }
    }
}
