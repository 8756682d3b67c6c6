/*
 * Checks that a Connect reply is a success and reads its connection ID. An error reply goes to
 * TurnErrorHandler; any other type, or an error reply the handler returns from, ends in a
 * TurnCommunicationException naming the expected and actual types.
 */
using System.Globalization;
using Telvonex.Core.Extensions;

namespace Telvonex.RemoteAccess.Turn.Private.Connect.Private {
    internal class ConnectResponseParser : IConnectResponseParser {
        public ConnectResult ParseConnectResponse(TurnResponse turnResponse) {
            if (turnResponse.MessageType == MessageType.ConnectSuccess) {
                return ParseSuccessResponse(turnResponse);
            }
            if (turnResponse.MessageType == MessageType.ConnectError) {
                TurnErrorHandler.HandleErrors(turnResponse);
            }
            throw new TurnCommunicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected message type. Expected {0} but was {1}",
                                                               MessageType.ConnectSuccess, turnResponse.MessageType));
        }

        /// <summary>
        /// Only the connection ID is read; no other attribute of the success reply is used.
        /// </summary>
        private static ConnectResult ParseSuccessResponse(TurnResponse turnResponse) {
            var connectionId = ProtocolParser.ParseConnectionId(turnResponse);
            return new ConnectResult(connectionId);
        }
    }
}
