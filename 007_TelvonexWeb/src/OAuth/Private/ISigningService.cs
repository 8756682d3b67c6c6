/*
 * Declares how signature requests are built for the three OAuth steps: temporary credentials with
 * a callback URL, token credentials with a verifier, and signed calls with token credentials.
 */
using System;
using System.Net.Http;

namespace Telvonex.Web.OAuth
{
    internal interface ISigningService
    {
        SignatureRequest CreateSigningRequest(HttpMethod method, Uri requestTokenUrl, ClientCredentials clientCredentials, TokenCredentials tokenCredentials);

        SignatureRequest CreateSigningRequestForTokenCredentials(HttpMethod method, Uri requestTokenUrl, ClientCredentials clientCredentials, TemporaryCredentials temporaryCredentials,
            string verifier);

        SignatureRequest CreateSigningRequestForTemporaryCredentials(HttpMethod httpMethod, Uri requestUrl, ClientCredentials credentials, Uri callbackUrl);
    }
}
