/*
 * A contract for asynchronously reading the access points of a BranenorDevice, which a
 * CancellationToken can cancel.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.AccessControl
{
    public interface IAccessControlClient
    {
        Task<GetAccessPointsResponse> GetAccessPointsAsync(BranenorDevice device, CancellationToken ct);
    }
}
