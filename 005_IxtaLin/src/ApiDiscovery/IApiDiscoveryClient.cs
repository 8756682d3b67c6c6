/*
 * Queries a device for the APIs it offers: the full list, a single API by id, and the supported
 * API versions.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.ApiDiscovery;

public interface IApiDiscoveryClient
{
    Task<IReadOnlyList<ApiInformation>> GetApiListAsync(BranenorDevice branenorDevice, CancellationToken ct);

    Task<ApiInformation> GetApiAsync(BranenorDevice branenorDevice, string id, CancellationToken ct);

    Task<IReadOnlyList<string>> GetSupportedApiVersionsAsync(BranenorDevice branenorDevice, CancellationToken ct);
}
