/*
 * Tests whether a TurnProtocolMessage is a connection attempt, and parses such a message into a
 * ConnectionAttempt.
 */
using Telvonex.RemoteAccess.Turn.Private.Allocate.Private;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionAttempts
{
    interface IConnectionAttemptReceiver
    {
        bool IsConnectionAttempt(TurnProtocolMessage message);

        ConnectionAttempt Parse(TurnProtocolMessage protocolMessage);
    }
}
