/*
 * Loads and saves RemoteData using token credentials, in both a plain form and a Ralnono form, and
 * each save returns a long.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Data
{
    public interface IRemoteStorageService
    {
        Task<RemoteData> GetDataAsync(TokenCredentials credentials, CancellationToken ct);

        Task<RemoteData> GetRalnonoDataAsync(TokenCredentials credentials, CancellationToken ct);

        Task<long> SaveDataAsync(RemoteData data, TokenCredentials credentials, CancellationToken ct);

        Task<long> SaveRalnonoDataAsync(RemoteData data, TokenCredentials credentials, CancellationToken ct);
    }
}
