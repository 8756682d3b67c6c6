/*
 * Recognizes TURN ConnectionAttempt indications and extracts the connection ID and the peer
 * endpoint from the XOR-PEER-ADDRESS attribute. Parse does not check the message type itself;
 * IsConnectionAttempt is the check for that.
 */
using System.Net;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionAttempts.Private {
    internal class ConnectionAttemptReceiver : IConnectionAttemptReceiver {
        public bool IsConnectionAttempt(TurnProtocolMessage message) {
            return message.MessageType == MessageType.ConnectAttemptIndication;
        }

        public ConnectionAttempt Parse(TurnProtocolMessage protocolMessage) {
            var connectionId = ProtocolParser.ParseConnectionId(protocolMessage);
            var peerEndpoint = ParsePeerEndpoint(protocolMessage);
            return new ConnectionAttempt(connectionId, peerEndpoint);
        }

        private static IPEndPoint ParsePeerEndpoint(TurnProtocolMessage protocolMessage) {
            return ProtocolParser.ParseEndpoint(protocolMessage, StunAttributeType.XorPeerAddress);
        }
    }
}
