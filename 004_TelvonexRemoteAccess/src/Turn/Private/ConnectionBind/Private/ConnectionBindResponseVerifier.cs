/*
 * Accepts only a ConnectionBind success. An error reply goes to TurnErrorHandler; any other type,
 * or an error reply the handler returns from, raises a TurnCommunicationException naming the
 * expected and actual types.
 */
using System.Globalization;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind.Private {
    internal class ConnectionBindResponseVerifier : IConnectionBindResponseVerifier {
        public void VerifyConnectionBindResponse(TurnResponse turnResponse) {
            if (turnResponse.MessageType == MessageType.ConnectionBindSuccess) {
                return;
            }
            if (turnResponse.MessageType == MessageType.ConnectionBindError) {
                TurnErrorHandler.HandleErrors(turnResponse);
            }
            throw new TurnCommunicationException(
                    string.Format(CultureInfo.InvariantCulture, "Unexpected response message type. Expected: {0}, was: {1} ", MessageType.ConnectionBindSuccess, turnResponse.MessageType));
        }
    }
}
