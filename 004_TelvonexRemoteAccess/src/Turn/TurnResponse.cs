/*
 * Parsed reply from the TURN server; passes every argument straight to TurnProtocolMessage,
 * inheriting its null checks, error parsing and integrity verification.
 */
using System.Collections.Generic;
using Telvonex.RemoteAccess.Turn.Private;

namespace Telvonex.RemoteAccess.Turn
{
	internal class TurnResponse : TurnProtocolMessage
	{
		public TurnResponse(MessageType messageType, IReadOnlyList<byte> transactionId, IReadOnlyList<StunAttribute> attributes, IEnumerable<byte> messageWithoutIntegrityAttribute) : base(messageType, transactionId, attributes, messageWithoutIntegrityAttribute)
		{
		}
	}
}
