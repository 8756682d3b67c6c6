/*
 * Declares sending TURN allocation refresh requests. One call returns a RefreshAllocationResult,
 * and the delete call returns nothing. Both take the same RefreshAllocationRequest type.
 */
using Telvonex.RemoteAccess.Turn.Private.RefreshAllocation;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private
{
    internal interface IRefreshAllocationRequestSender
    {
        Task<RefreshAllocationResult> SendRefreshAllocationRequestAsync(RefreshAllocationRequest refreshAllocationRequest, CancellationToken ct);
        Task SendDeleteAllocationRequestAsync(RefreshAllocationRequest refreshAllocationRequest, CancellationToken ct);
    }
}
