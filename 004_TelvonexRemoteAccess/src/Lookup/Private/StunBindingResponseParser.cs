/*
 * Turns a STUN binding response into the public IP endpoint it reports. A success response is read
 * from its XOR-mapped address attribute by un-XORing the port and IPv4 bytes with the TURN magic
 * cookie. An error response goes to TurnErrorHandler, and any other message type ends in a
 * TurnCommunicationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telvonex.Core.Contracts;
using Telvonex.RemoteAccess.Turn;
using Telvonex.RemoteAccess.Turn.Private;

namespace Telvonex.RemoteAccess.Lookup.Private
{
    internal class StunBindingResponseParser : IStunBindingResponseParser
    {
        /// <summary>
        /// Parses the response from a stun bind request.
        /// </summary>
        /// <param name="response">The parsed turn response.</param>
        /// <returns>The ip end point data.</returns>
        /// <exception cref="TurnUnauthorizedException" />
        /// <exception cref="TurnCommunicationException" />
        /// <exception cref="RemoteAccessException" />
        public IPEndPoint ParseStunBindingResponse(TurnResponse response)
        {
            Parameter.RequiresNotNull(response);

            if (response.MessageType == MessageType.StunBindSuccess)
            {
                return ParseSuccessResponse(response);
            }

            // If HandleErrors returns without throwing, control falls through to the generic
            // exception below, so an error response never yields an endpoint.
            if (response.MessageType == MessageType.StunBindError)
            {
                TurnErrorHandler.HandleErrors(response);
            }

            throw new TurnCommunicationException("Expected stun bind response type , message type is: " + response.MessageType, null);
        }

        private static IPEndPoint ParseSuccessResponse(TurnResponse response)
        {
            // Only the first XorMappedAddress attribute is used; any further ones are ignored.
            var mappedAddressAttribute =
                response.Attributes.FirstOrDefault(
                    a => a.AttributeType == StunAttributeType.XorMappedAddress);

            if (mappedAddressAttribute != null)
            {
                return ParseAddress(mappedAddressAttribute.Value);
            }

            throw new TurnCommunicationException("Could not find Mapped Address attribute in stun bind success response.", null);
        }

        private static IPEndPoint ParseAddress(IReadOnlyList<byte> address)
        {
            // Bytes 2 and 3 hold the port, high byte first. They are placed low byte first so that
            // BitConverter, on a little-endian machine, reads the port: un-XORed bytes 0x1F and
            // 0x90 give the array {0x90, 0x1F} and port 0x1F90, which is 8080.
            var port = BitConverter.ToUInt16(
                new[]
                {
                    (byte) (address[3] ^ TurnConstants.MagicCookie[1]),
                    (byte) (address[2] ^ TurnConstants.MagicCookie[0])
                },
                0);

            // Bytes 4 to 7 are un-XORed with cookie bytes 0 to 3 in order, giving a four-byte IPv4
            // address; bytes 0 and 1 of the value are not read.
            var ip = new IPAddress(new[]
            {
                (byte) (address[4] ^ TurnConstants.MagicCookie[0]),
                (byte) (address[5] ^ TurnConstants.MagicCookie[1]),
                (byte) (address[6] ^ TurnConstants.MagicCookie[2]),
                (byte) (address[7] ^ TurnConstants.MagicCookie[3])
            });

            return new IPEndPoint(ip, port);
        }
    }
}
