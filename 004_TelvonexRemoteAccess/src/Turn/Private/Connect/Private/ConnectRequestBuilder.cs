/*
 * Builds signed TURN Connect requests. An XOR-PEER-ADDRESS attribute for the peer comes first,
 * then the auth attributes, all behind a STUN header, with a message-integrity attribute appended
 * last. The port and address are XORed with the leading magic-cookie bytes, as STUN XOR-address
 * attributes require.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn.Private.Connect.Private {
    internal class ConnectRequestBuilder : IConnectRequestBuilder {
        public byte[] CreateConnectRequest(IPEndPoint peerEndPoint, IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm, byte[] transactionId) {
            var addressAndAuthAttributes = CreateAddressAndAuthAttributes(peerEndPoint, nonce, credentials, realm);
            // The length counts the integrity attribute appended on the last line, since STUN
            // expects it to be included when that attribute is computed.
            var messageLength = addressAndAuthAttributes.Length + TurnConstants.MessageIntegrityAttributeLength;
            var messageAttributes = ArrayMethods.CombineByteArrays(
                RequestBuilderMethods.CreateStunHeader(StunRequestMessage.ConnectRequestMessage, ArrayMethods.GetBytes((ushort)messageLength), transactionId), addressAndAuthAttributes);
            var messageIntegrityAttribute = RequestBuilderMethods.CreateMessageIntegrityAttribute(messageAttributes, credentials.UserName, credentials.Password, realm.ToArray());
            return ArrayMethods.CombineByteArrays(messageAttributes, messageIntegrityAttribute);
        }

        private static byte[] CreateAddressAndAuthAttributes(IPEndPoint peerEndPoint, IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm) {
            return ArrayMethods.CombineByteArrays(CreateXorPeerAddressAttributes(peerEndPoint), RequestBuilderMethods.CreateAuthAttributes(nonce, credentials.UserName, realm));
        }

        private static byte[] CreateXorPeerAddressAttributes(IPEndPoint peerEndPoint) {
            return ArrayMethods.CombineByteArrays(new List<byte[]> {
                TurnConstants.XorPeerAddressAttribute, TurnConstants.XorPeerAdressMessageLength, TurnConstants.IpProtocol, GetValidPortBytes(peerEndPoint.Port),
                GetValidAddressBytes(peerEndPoint.Address)});
        }

        private static byte[] GetValidPortBytes(int port) {
            // BitConverter returns the int in host order. On a little-endian host, index 1 is the
            // port's high byte and index 0 its low byte, so the result is the port in network
            // order XORed with cookie bytes 0 and 1. For port 3478 (0x0D96) the result is
            // 0x0D^cookie[0], 0x96^cookie[1].
            var portBytes = BitConverter.GetBytes(port);
            var result = new[] {
                    (byte) (portBytes[1] ^ TurnConstants.MagicCookie[0]),
                    (byte) (portBytes[0] ^ TurnConstants.MagicCookie[1])
            };
            return result;
        }

        private static byte[] GetValidAddressBytes(IPAddress address) {
            var addressBytes = address.GetAddressBytes();
            var result = new[] {
                    (byte) (addressBytes[0] ^ TurnConstants.MagicCookie[0]),
                    (byte) (addressBytes[1] ^ TurnConstants.MagicCookie[1]),
                    (byte) (addressBytes[2] ^ TurnConstants.MagicCookie[2]),
                    (byte) (addressBytes[3] ^ TurnConstants.MagicCookie[3])
            };
            return result;
        }
    }
}
