/*
 * Declares the asynchronous door operations a caller runs against a BranenorDevice: fetching doors
 * for a set of tokens, listing door configurations, and sending access, lock and unlock requests.
 * Each operation takes a CancellationToken for cancellation.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.AccessControl
{
    public interface IDoorControlClient
    {
        Task<GetDoorsResponse> GetDoorsAsync(BranenorDevice device, IEnumerable<string> tokens, CancellationToken ct);

        Task<GetDoorConfigurationsResponse> GetDoorConfigurationListAsync(BranenorDevice device, CancellationToken ct);

        Task AccessDoorAsync(BranenorDevice device, AccessDoorRequest request, CancellationToken ct);

        Task LockDoorAsync(BranenorDevice device, LockDoorRequest request, CancellationToken ct);

        Task UnlockDoorAsync(BranenorDevice device, UnlockDoorRequest request, CancellationToken ct);
    }
}
