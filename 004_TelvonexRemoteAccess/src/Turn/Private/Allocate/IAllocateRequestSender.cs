/*
 * Sends an Allocate request and asynchronously returns the resulting AllocationResult.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private.Allocate
{
    interface IAllocateRequestSender
    {
        Task<AllocationResult> SendAllocateRequestAsync(AllocateRequest allocateRequest, CancellationToken ct);
    }
}
