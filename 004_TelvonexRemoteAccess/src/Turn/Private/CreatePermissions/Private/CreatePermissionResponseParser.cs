/*
 * Classifies and interprets CreatePermission replies. IsCreatePermissionResponse accepts either
 * the success or the error type. ParseConnectResponse turns a success into a true result and
 * passes errors to TurnErrorHandler. It throws TurnCommunicationException for any other type, or
 * for an error reply the handler returns from.
 */
using System.Globalization;

namespace Telvonex.RemoteAccess.Turn.Private.CreatePermissions.Private {
    internal class CreatePermissionResponseParser : ICreatePermissionResponseParser {
        public bool IsCreatePermissionResponse(TurnProtocolMessage message) {
            return message.MessageType == MessageType.CreatePermissionSuccess || message.MessageType == MessageType.CreatePermissionError;
        }

        public CreatePermissionResult ParseConnectResponse(TurnProtocolMessage turnResponse) {
            if (turnResponse.MessageType == MessageType.CreatePermissionSuccess) {
                return new CreatePermissionResult(true);
            }
            if (turnResponse.MessageType == MessageType.CreatePermissionError) {
                TurnErrorHandler.HandleErrors(turnResponse);
            }
            throw new TurnCommunicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected message type. Expected {0} but was {1}",
                    (MessageType.CreatePermissionSuccess), turnResponse.MessageType));
        }
    }
}
