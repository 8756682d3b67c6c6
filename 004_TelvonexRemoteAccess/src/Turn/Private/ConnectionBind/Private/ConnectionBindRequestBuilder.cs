/*
 * Builds signed TURN ConnectionBind requests. A CONNECTION-ID attribute is followed by the auth
 * attributes, behind a STUN header, and a message-integrity attribute computed from all the
 * preceding bytes is appended.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind.Private {
    internal class ConnectionBindRequestBuilder : IConnectionBindRequestBuilder {
        public byte[] CreateConnectionBindRequest(IReadOnlyList<byte> connectionId, IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm, byte[] transactionId) {
            var connectionIdAttributes = CreateConnectionIdAttributes(connectionId);

            var authAttributes = CreateAuthAttributes(nonce, credentials, realm);
            var messageBytes = ArrayMethods.CombineByteArrays(connectionIdAttributes, authAttributes);
            // This adds the STUN header. The integrity attribute is added on the next line.
            var dataMessage = CreateConnectionBindStunMessage(transactionId, messageBytes);
            var messageIntegrityAttribute = RequestBuilderMethods.CreateMessageIntegrityAttribute(dataMessage, credentials.UserName, credentials.Password, realm.ToArray());
            return ArrayMethods.CombineByteArrays(dataMessage, messageIntegrityAttribute);
        }

        private static byte[] CreateConnectionBindStunMessage(byte[] transactionId, byte[] dataMessage) {
            // The integrity attribute's length is added ahead of time because that attribute is
            // appended only after the header exists, yet STUN counts it in the length.
            var requestLength = dataMessage.Length + TurnConstants.MessageIntegrityAttributeLength;
            return ArrayMethods.CombineByteArrays(
                RequestBuilderMethods.CreateStunHeader(StunRequestMessage.ConnectionBindRequestMessage, ArrayMethods.GetBytes((ushort)requestLength), transactionId), dataMessage);
        }

        private static byte[] CreateAuthAttributes(IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm) {
            return RequestBuilderMethods.CreateAuthAttributes(nonce, credentials.UserName, realm);
        }

        private static byte[] CreateConnectionIdAttributes(IEnumerable<byte> connectionId) {
            // The length field is a fixed constant, so the connection ID must be exactly the
            // length that constant declares. The ID bytes are copied as given.
            return ArrayMethods.CombineByteArrays(new List<byte[]> {
                    TurnConstants.ConnectionIdAttribute, TurnConstants.ConnectionIdAttributeLength, connectionId.ToArray()
            });
        }
    }
}
