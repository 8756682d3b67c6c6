/*
 * Holds the signed parameters of one OAuth request and renders them as an Authorization header
 * value. The base constructor checks and stores the shared fields. The two longer constructors
 * chain to it, then add token credentials and, in the last one, a verification pin. Every setter
 * is private, so an instance does not change after construction.
 */
using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.Web.Net;

namespace Telvonex.Web.OAuth.Private
{
    internal class SignatureRequest
    {
        public string RequestParameters { get; private set; }

        public Uri RequestUri { get; private set; }

        public HttpMethod Method { get; private set; }

        public ClientCredentials ClientCredentials { get; private set; }

        public OAuthCredentials Credentials { get; private set; }

        public string SignatureMethod { get; private set; }

        public string Signature { get; private set; }

        public string TimeStamp { get; private set; }

        public string Nonce { get; private set; }

        public string Version { get; private set; }

        public string VerificationPin { get; private set; }

        /// <summary>
        /// Each string argument goes through RequiresNotNullOrWhiteSpace, and requestUri and
        /// clientCredentials go through RequiresNotNull. The method argument is stored without a
        /// check. When only this constructor runs, Credentials and VerificationPin stay null.
        /// </summary>
        public SignatureRequest(Uri requestUri, HttpMethod method, ClientCredentials clientCredentials, string signatureMethod, string signature, string timeStamp, string nonce, string version, string requestParameters)
        {
            Parameter.RequiresNotNull(requestUri);
            Parameter.RequiresNotNull(clientCredentials);
            Parameter.RequiresNotNullOrWhiteSpace(signatureMethod);
            Parameter.RequiresNotNullOrWhiteSpace(signature);
            Parameter.RequiresNotNullOrWhiteSpace(timeStamp);
            Parameter.RequiresNotNullOrWhiteSpace(nonce);
            Parameter.RequiresNotNullOrWhiteSpace(version);
            Parameter.RequiresNotNullOrWhiteSpace(requestParameters);

            RequestUri = requestUri;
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
        /// The base constructor's checks run before credentials is checked and stored.
        /// </summary>
        public SignatureRequest(Uri requestUri, HttpMethod method, ClientCredentials clientCredentials, OAuthCredentials credentials, string signatureMethod, string signature, string timeStamp, string nonce, string version, string requestParameters)
            : this(requestUri, method, clientCredentials, signatureMethod, signature, timeStamp, nonce, version, requestParameters)
        {
            Parameter.RequiresNotNull(credentials);
            Credentials = credentials;
        }

        /// <summary>
        /// VerificationPin is assigned only in this overload, and the pin must pass the whitespace
        /// check.
        /// </summary>
        public SignatureRequest(Uri requestUri, HttpMethod method, ClientCredentials clientCredentials, OAuthCredentials credentials, string signatureMethod, string signature, string timeStamp, string nonce, string version, string requestParameters, string verificationPin)
            : this(requestUri, method, clientCredentials, signatureMethod, signature, timeStamp, nonce, version, requestParameters)
        {
            Parameter.RequiresNotNull(credentials);
            Parameter.RequiresNotNullOrWhiteSpace(verificationPin);
            Credentials = credentials;
            VerificationPin = verificationPin;
        }

        /// <summary>
        /// RequestParameters is inserted as is after the scheme, and the signature is quoted here
        /// but not encoded. For example, parameters oauth_nonce="n1" with signature abc produce
        /// OAuth oauth_nonce="n1",oauth_signature="abc".
        /// </summary>
        public string GetAuthorizationHeader()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} {1},{2}=\"{3}\"",
                "OAuth",
                RequestParameters,
                "oauth_signature",
                Signature
                );
        }

        /// <summary>
        /// Returns the full header text, so printing an instance includes the signature.
        /// </summary>
        public override string ToString()
        {
            return GetAuthorizationHeader();
        }
    }
}
