/*
 * Resolves the three OAuth endpoints asynchronously: temporary credentials, authorization and
 * token credentials.
 */
namespace Telvonex.Web.OAuth
{
    public interface ITelvonexOAuthEndpointsService
    {
        Task<Uri> GetTemporaryCredentialsEndpointAsync(CancellationToken ct);

        Task<Uri> GetAuthorizeEndpointAsync(CancellationToken ct);

        Task<Uri> GetTokenCredentialsEndpointAsync(CancellationToken ct);
    }
}
