/*
 * Encodes two requests from a transaction id and a RefreshAllocationRequest: one that refreshes
 * the allocation and one that deletes it.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    interface IRefreshAllocationRequestBuilder
    {
        byte[] CreateAllocationRefreshRequest(byte[] transactionId, RefreshAllocationRequest refreshAllocationRequest);

        byte[] CreateDeleteAllocationRequest(byte[] transactionId, RefreshAllocationRequest refreshAllocationRequest);
    }
}
