/*
 * Sends requests that refresh or delete an allocation described by a RefreshAllocationRequest,
 * with cancellation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private.RefreshAllocation
{
    interface IRefreshAllocationRequestSender
    {
        Task<RefreshAllocationResult> SendRefreshAllocationRequestAsync(RefreshAllocationRequest refreshAllocationRequest,
            CancellationToken ct);


        /// <summary>
        /// Unlike SendRefreshAllocationRequestAsync, this method's task carries no
        /// RefreshAllocationResult.
        /// </summary>
        Task WriteRefreshAllocationRequestAsync(RefreshAllocationRequest refreshAllocationRequest,
            CancellationToken ct);

        Task SendDeleteAllocationRequestAsync(RefreshAllocationRequest refreshAllocationRequest,
            CancellationToken ct);

    }
}
