/*
 * The two credential steps of OAuth: get temporary credentials with a callback URL, then exchange
 * those and a verification pin for token credentials.
 */
namespace Telvonex.Web.OAuth
{
    public interface IOAuthService
    {
        Task<TemporaryCredentials> AcquireTemporaryCredentialsAsync(Uri temporaryCredentialsEndPoint, ClientCredentials credentials, Uri callbackUrl, CancellationToken ct);

        Task<TokenCredentials> AcquireTokenCredentialsAsync(Uri accessTokenEndPoint, ClientCredentials credentials, TemporaryCredentials temporaryCredentials, string verificationPin, CancellationToken ct);
    }
}
