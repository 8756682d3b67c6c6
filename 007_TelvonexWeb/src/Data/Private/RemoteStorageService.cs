/*
 * Thin service layer over IRemoteStorage. Each method checks its arguments for null and returns
 * the storage task directly without awaiting it, so results and exceptions from the storage pass
 * through unchanged.
 */
namespace Telvonex.Web.Data.Private;

using Telvonex.Core.Contracts;
using Telvonex.Web.OAuth;

internal class RemoteStorageService : IRemoteStorageService
{
    private readonly IRemoteStorage remoteStorage;

    public RemoteStorageService(IRemoteStorage remoteStorage)
    {
        this.remoteStorage = remoteStorage;
    }

    public Task<RemoteData> GetDataAsync(TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(credentials);

        // Because the method is not async, a failed argument check throws at the call itself,
        // while storage failures surface when the returned task is awaited.
        return remoteStorage.GetDataAsync(credentials, ct);
    }

    /// <summary>
    /// RALNONO variants read from and write to the separate RALNONO storage area.
    /// </summary>
    public Task<RemoteData> GetRalnonoDataAsync(TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(credentials);

        return remoteStorage.GetRalnonoDataAsync(credentials, ct);
    }

    public Task<long> SaveDataAsync(RemoteData data, TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(data);
        Parameter.RequiresNotNull(credentials);

        // Save maps to Store on the storage; the long result is the version that the storage
        // reports.
        return remoteStorage.StoreDataAsync(data, credentials, ct);
    }

    public Task<long> SaveRalnonoDataAsync(RemoteData data, TokenCredentials credentials, CancellationToken ct)
    {
        Parameter.RequiresNotNull(data);
        Parameter.RequiresNotNull(credentials);

        return remoteStorage.StoreRalnonoDataAsync(data, credentials, ct);
    }
}
