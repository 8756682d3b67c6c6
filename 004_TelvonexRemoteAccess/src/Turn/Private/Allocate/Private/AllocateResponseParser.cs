/*
 * Turns an Allocate response into an AllocationResult holding the relayed endpoint decoded from
 * the XOR-RELAYED-ADDRESS attribute. One overload records the nonce and realm of a signed request;
 * the other, used for the unsigned request, records empty arrays.
 */
using Telvonex.RemoteAccess.Common;
using System.Collections.Generic;

namespace Telvonex.RemoteAccess.Turn.Private.Allocate.Private
{
    internal class AllocateResponseParser : IAllocateResponseParser {
        public AllocationResult ParseAllocateResponse(TurnResponse response, IReadOnlyList<byte> nonce, IReadOnlyList<byte> realm) {
            if (response.MessageType == MessageType.AllocateSuccess) {
                var relayedServerEndpoint = ProtocolParser.ParseEndpoint(response, StunAttributeType.XorRelayedAddress);
                return new AllocationResult(nonce, realm, relayedServerEndpoint);
            } else if (response.MessageType == MessageType.AllocateError) {
                // If HandleErrors returns instead of throwing, control falls through to the
                // unexpected-type exception, so an error response never yields a result.
                TurnErrorHandler.HandleErrors(response);
            }
            throw new TurnCommunicationException("Unexpected Message type on STUN message." + response.MessageType);
        }

        public AllocationResult ParseAllocateResponse(TurnResponse response) {
            if (response.MessageType == MessageType.AllocateSuccess) {
                var relayedServerEndpoint = ProtocolParser.ParseEndpoint(response, StunAttributeType.XorRelayedAddress);
                return new AllocationResult(new byte[0], new byte[0], relayedServerEndpoint);
            } else if (response.MessageType == MessageType.AllocateError) {
                TurnErrorHandler.HandleErrors(response);
            }
            throw new TurnCommunicationException("Unexpected Message type on STUN message." + response.MessageType);
        }
    }
}
