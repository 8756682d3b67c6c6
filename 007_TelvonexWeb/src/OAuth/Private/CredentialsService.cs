/*
 * Both OAuth credential steps share one path. The SignatureRequest supplies the target URI and the
 * signed Authorization header. RequestCredentialsAsync posts an empty body through IWebTaskClient,
 * and IUrlService parses the form-encoded reply. The two public methods differ only in what they
 * build from the token and secret: temporary credentials, or token credentials that also carry the
 * request's client credentials.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Web.Net;

namespace Telvonex.Web.OAuth.Private
{
    /// <summary>
    /// Sends the signed temporary-credentials and token-credentials requests and reads the
    /// form-encoded oauth_token and oauth_token_secret from the reply.
    /// </summary>
    internal class CredentialsService : ICredentialsService
    {
        private const string TokenName = "oauth_token";
        private const string TokenSecretName = "oauth_token_secret";

        private readonly IWebTaskClient webTaskClient;
        private readonly IUrlService urlService;

        public CredentialsService(IWebTaskClient webTaskClient, IUrlService urlService)
        {
            this.webTaskClient = webTaskClient;
            this.urlService = urlService;
        }

        public async Task<TemporaryCredentials> GetTemporaryCredentialsAsync(SignatureRequest signatureRequest, CancellationToken ct)
        {
            var (token, secret) = await RequestCredentialsAsync(signatureRequest, ct).ConfigureAwait(false);
            return new TemporaryCredentials(token, secret);
        }

        public async Task<TokenCredentials> GetTokenCredentialsAsync(SignatureRequest signatureRequest, CancellationToken ct)
        {
            var (token, secret) = await RequestCredentialsAsync(signatureRequest, ct).ConfigureAwait(false);
            // The client credentials are taken over from the request, so the result holds both the
            // consumer pair and the token pair.
            return new TokenCredentials(token, secret, signatureRequest.ClientCredentials);
        }

        private async Task<(string Token, string Secret)> RequestCredentialsAsync(SignatureRequest signatureRequest, CancellationToken ct)
        {
            Parameter.RequiresNotNull(signatureRequest);

            var headers = new List<RequestHeader> { new RequestHeader("Authorization", signatureRequest.GetAuthorizationHeader()) };
            // The body is empty because the OAuth parameters travel only in the Authorization
            // header. The timeout and encoding are passed as null, which leaves both unset.
            var response = await webTaskClient.PostStringAsync(new RequestData(signatureRequest.RequestUri, headers, string.Empty), ct, null, null)
                                              .ConfigureAwait(false);

            // A null reply is parsed as an empty string, so it still reaches the check below
            // instead of being parsed as null.
            var values = urlService.ParseQueryString(response ?? string.Empty);
            var token = values[TokenName];
            var secret = values[TokenSecretName];
            // A missing or blank token or secret throws. The raw reply is put into the message so
            // the server's answer can be seen.
            if (string.IsNullOrWhiteSpace(token) || string.IsNullOrWhiteSpace(secret))
            {
                throw new TelvonexWebProtocolException("The reply holds no oauth_token or oauth_token_secret: " + response);
            }

            // Both values are unescaped before use; for example, a secret of x%2By becomes x+y.
            return (global::System.Uri.UnescapeDataString(token), global::System.Uri.UnescapeDataString(secret));
        }
    }
}
