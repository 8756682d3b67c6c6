/*
 * A contract for asynchronously fetching a BranenorDevice's peer list, which a CancellationToken
 * can cancel.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.AccessControl
{
    public interface IConnectionClient
    {
        Task<GetPeersResponse> GetPeerListAsync(BranenorDevice device, CancellationToken ct);
    }
}
