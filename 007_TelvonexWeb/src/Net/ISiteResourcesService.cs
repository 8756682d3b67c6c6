/*
 * Looks up the OAuth host and the AccWebService host, and requests a new site resource.
 */
namespace Telvonex.Web.Net
{
    public interface ISiteResourcesService
    {
        Task<Uri> GetOAuthHostAsync(CancellationToken ct);

        Task<Uri> GetAccWebServiceHostAsync(CancellationToken ct);

        Task RequestNewSiteResourceAsync(CancellationToken ct);
    }
}
