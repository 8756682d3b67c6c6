/*
 * Declares storage of one RemoteData record on a remote service under token credentials, with a
 * separate Ralnono pair of methods; each store method returns a long.
 */
using Telvonex.Web.OAuth;

namespace Telvonex.Web.Data.Private
{
    internal interface IRemoteStorage
    {
        Task<long> StoreDataAsync(RemoteData remoteData, TokenCredentials credentials, CancellationToken ct);

        Task<long> StoreRalnonoDataAsync(RemoteData remoteData, TokenCredentials credentials, CancellationToken ct);

        Task<RemoteData> GetDataAsync(TokenCredentials credentials, CancellationToken ct);

        Task<RemoteData> GetRalnonoDataAsync(TokenCredentials credentials, CancellationToken ct);
    }
}
