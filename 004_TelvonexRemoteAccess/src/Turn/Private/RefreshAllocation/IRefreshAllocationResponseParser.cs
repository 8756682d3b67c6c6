/*
 * Tests whether a TurnProtocolMessage is a refresh-allocation response, and converts such a
 * message into a RefreshAllocationResult.
 */
namespace Telvonex.RemoteAccess.Turn.Private.RefreshAllocation
{
    interface IRefreshAllocationResponseParser
    {
        bool IsAllocationResponse(TurnProtocolMessage message);

        RefreshAllocationResult ParseRefreshAllocationResponse(TurnProtocolMessage turnResponse);
    }
}
