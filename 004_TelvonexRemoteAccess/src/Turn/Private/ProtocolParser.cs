/*
 * Extracts values from an already parsed TurnProtocolMessage: the connection id and XOR-encoded
 * endpoints. Both public methods take the first attribute of the wanted type from Attributes and
 * ignore any later duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Telvonex.RemoteAccess.Turn.Private
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Helper methods for parsing turn/stun server responses.
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal static class ProtocolParser
	{
		/// <summary>
		/// Returns a copy of the value bytes; throws TurnCommunicationException when the message
		/// has no ConnectionId attribute.
		/// </summary>
		public static IReadOnlyList<byte> ParseConnectionId(TurnProtocolMessage protocolMessage)
		{
			var connectionIdAttribute = protocolMessage.Attributes.FirstOrDefault(a => a.AttributeType == StunAttributeType.ConnectionId);
			if (connectionIdAttribute != null)
			{
				return connectionIdAttribute.Value.ToArray();
			}
			throw new TurnCommunicationException("No connection id in message");
		}

		public static IPEndPoint ParseEndpoint(TurnProtocolMessage protocolMessage, StunAttributeType attributeType)
		{
			var peerAddressAttribute = protocolMessage.Attributes.FirstOrDefault(a => a.AttributeType == attributeType);
			if (peerAddressAttribute != null)
			{
				return ParseEndPoint(peerAddressAttribute.Value);
			}

			return new IPEndPoint(IPAddress.Any, 0);
		}
		/// <summary>
		/// Bytes 0 and 1 (reserved and family) are not read; bytes 2–3 are the port XORed with the
		/// cookie's first two bytes, and bytes 4–7 are an IPv4 address XORed with all four cookie
		/// bytes.
		/// </summary>
		private static IPEndPoint ParseEndPoint(IReadOnlyList<byte> address)
		{
			// The two bytes go in low-first, for BitConverter's little-endian reading on common
			// machines; e.g. port bytes 0xE3 0x33 become 0xC2 0x21, read as 0xC221 = 49697.
			var xorPort = BitConverter.ToUInt16(new[]
			{
				(byte)(address[3] ^ TurnConstants.MagicCookie[1]),
				(byte)(address[2] ^ TurnConstants.MagicCookie[0])
			}, 0);

			return new IPEndPoint(new IPAddress(new[]
			{
				(byte)(address[4] ^ TurnConstants.MagicCookie[0]),
				(byte)(address[5] ^ TurnConstants.MagicCookie[1]),
				(byte)(address[6] ^ TurnConstants.MagicCookie[2]),
				(byte)(address[7] ^ TurnConstants.MagicCookie[3])
			}), xorPort);
		}
	}
}
