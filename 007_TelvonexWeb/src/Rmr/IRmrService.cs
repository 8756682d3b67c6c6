/*
 * Reads RMR status and sends RMR reports, each authorized by token credentials and cancellable.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Rmr
{
    public interface IRmrService
    {
        Task<RmrResponse> GetRmrStatusAsync(TokenCredentials credentials, CancellationToken ct);

        Task ReportAsync(RmrReport rmrReport, TokenCredentials credentials, CancellationToken ct);
    }
}
