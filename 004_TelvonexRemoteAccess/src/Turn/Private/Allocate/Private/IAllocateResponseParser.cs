/*
 * Converts a parsed TurnResponse into an AllocationResult, with one overload also receiving the
 * request's nonce and realm.
 */
using System.Collections.Generic;

namespace Telvonex.RemoteAccess.Turn.Private.Allocate.Private
{
    interface IAllocateResponseParser
    {
        AllocationResult ParseAllocateResponse(TurnResponse response, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm);

        AllocationResult ParseAllocateResponse(TurnResponse response);
    }
}
