/*
 * Runs the two token-requesting legs of an OAuth 1.0a exchange by pairing a signing service with a
 * credentials service. Each method has the signing service build a signed POST request for the
 * given endpoint, then passes that request to the credentials service and returns its task without
 * awaiting it. The temporary credentials from the first call and the verifier PIN are inputs to
 * the second call, so the calls have to run in that order.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;

namespace Telvonex.Web.OAuth.Private
{
    internal class OAuthService : IOAuthService
    {
        private readonly ISigningService signingService;
        private readonly ICredentialsService credentialsService;

        public OAuthService(ISigningService signingService, ICredentialsService credentialsService)
        {
            this.signingService = signingService;
            this.credentialsService = credentialsService;
        }

        public Task<TemporaryCredentials> AcquireTemporaryCredentialsAsync(Uri temporaryCredentialsEndPoint,
            ClientCredentials credentials,
            Uri callbackUrl,
            CancellationToken ct)
        {
            // A blank identifier or shared secret is rejected here, before any signing work
            // starts.
            Parameter.RequiresNotNull(credentials);
            Parameter.RequiresNotNullOrWhiteSpace(credentials.Identifier);
            Parameter.RequiresNotNullOrWhiteSpace(credentials.SharedSecret);

            var signatureRequest = signingService.CreateSigningRequestForTemporaryCredentials(
                HttpMethod.Post,
                temporaryCredentialsEndPoint,
                credentials,
                callbackUrl);

            return credentialsService.GetTemporaryCredentialsAsync(signatureRequest, ct);
        }

        public Task<TokenCredentials> AcquireTokenCredentialsAsync(Uri accessTokenEndPoint,
            ClientCredentials credentials,
            TemporaryCredentials temporaryCredentials,
            string verificationPin,
            CancellationToken ct)
        {
            // The token and secret from the temporary-credentials step and the PIN are all checked
            // before signing.
            Parameter.RequiresNotNull(temporaryCredentials);
            Parameter.RequiresNotNullOrWhiteSpace(temporaryCredentials.Token);
            Parameter.RequiresNotNullOrWhiteSpace(temporaryCredentials.Secret);
            Parameter.RequiresNotNullOrWhiteSpace(verificationPin);

            var signatureRequest = signingService.CreateSigningRequestForTokenCredentials(
                HttpMethod.Post,
                accessTokenEndPoint,
                credentials,
                temporaryCredentials,
                verificationPin);

            return credentialsService.GetTokenCredentialsAsync(signatureRequest, ct);
        }
    }
}
