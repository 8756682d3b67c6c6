/*
 * Recognizes and interprets replies to TURN Refresh requests. A success reply yields a
 * RefreshAllocationResult carrying the value of its Lifetime attribute. An error reply is passed
 * to the shared error handler. Any other message type, or an error reply the handler does not
 * throw for, ends in a TurnCommunicationException.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;

namespace Telvonex.RemoteAccess.Turn.Private.RefreshAllocation.Private
{
    internal class RefreshAllocationResponseParser : IRefreshAllocationResponseParser
    {
        public bool IsAllocationResponse(TurnProtocolMessage message)
        {
            // Both outcomes count, so callers routing incoming messages hand error replies to this
            // parser as well.
            return message.MessageType == MessageType.RefreshAllocationSuccess ||
                   message.MessageType == MessageType.RefreshAllocationError;
        }
        public RefreshAllocationResult ParseRefreshAllocationResponse(TurnProtocolMessage turnResponse)
        {
            if (turnResponse.MessageType == MessageType.RefreshAllocationSuccess)
                return ParseSuccessResponse(turnResponse);

            if (turnResponse.MessageType == MessageType.RefreshAllocationError)
                TurnErrorHandler.HandleErrors(turnResponse);

            // Also reached when HandleErrors returns without throwing for an error reply.
            throw new TurnCommunicationException(
                string.Format(CultureInfo.InvariantCulture, "Unexpected message type. Was: {0}, expected: {1}",
                    turnResponse.MessageType, MessageType.RefreshAllocationSuccess));

        }

        static RefreshAllocationResult ParseSuccessResponse(TurnProtocolMessage turnResponse)
        {
            // Only the first Lifetime attribute is used; any later duplicates are ignored.
            var lifetimeAttribute = turnResponse.Attributes.FirstOrDefault(x => x.AttributeType == StunAttributeType.Lifetime);
            if (lifetimeAttribute == null)
                throw new TurnCommunicationException("No lifetime attribute in refresh allocation response");

            return new RefreshAllocationResult(ParseLifetime(lifetimeAttribute));
        }

        private static int ParseLifetime(StunAttribute lifetimeAttribute)
        {
            // The attribute value is a 32-bit big-endian integer. For example, bytes 00 00 02 58
            // read little-endian as 0x58020000 and are swapped back to 0x258, which is 600. A
            // value shorter than four bytes makes BitConverter throw.
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(lifetimeAttribute.Value.ToArray(), 0));
        }
    }
}
