/*
 * Builds the raw bytes of a TURN CreatePermission request. The peer address is encoded as an
 * XOR-mapped attribute and the authentication attributes follow it. A STUN header is then built
 * whose length already counts a message-integrity attribute that is not yet present. The integrity
 * value is computed over that header plus the attributes and appended last. Port and address bytes
 * are XORed with the magic cookie so they travel in the XOR-encoded form STUN uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn.Private.CreatePermissions.Private
{
    internal class CreatePermissionRequestBuilder : ICreatePermissionRequestBuilder
    {
        public byte[] CreatePermissionRequest(IPEndPoint peerEndPoint, IReadOnlyList<byte> nonce,
            NetworkCredential credentials, IReadOnlyList<byte> realm, byte[] transactionId)
        {
            var addressAndAuth = CreateAddressAndAuthAttributes(peerEndPoint, nonce, credentials, realm);
            // The length written into the header includes the integrity attribute before it
            // exists, because the integrity value is computed over a header that must already
            // declare the final message length; leaving it out would make the server's integrity
            // check fail.
            var messageLength = addressAndAuth.Length + TurnConstants.MessageIntegrityAttributeLength;
            var headerAndAddress = ArrayMethods.CombineByteArrays(
                RequestBuilderMethods.CreateStunHeader(StunRequestMessage.CreatePermissionRequestMessage,
                    ArrayMethods.GetBytes((ushort)messageLength), transactionId),
                addressAndAuth);
            // The integrity value is keyed by user name, password and realm, and it covers the
            // header plus the address and auth attributes. Nothing may be inserted between these
            // bytes and the appended integrity attribute.
            var integrityAttribute = RequestBuilderMethods.CreateMessageIntegrityAttribute(headerAndAddress,
                credentials.UserName, credentials.Password, realm.ToArray());
            return
                ArrayMethods.CombineByteArrays(headerAndAddress,
                    integrityAttribute);
        }

        static byte[] CreateAddressAndAuthAttributes(IPEndPoint peerEndPoint, IReadOnlyList<byte> nonce,
            NetworkCredential credentials, IReadOnlyList<byte> realm)
        {
            return
                ArrayMethods.CombineByteArrays(CreateXorPeerAddressAttributes(peerEndPoint),
                    RequestBuilderMethods.CreateAuthAttributes(nonce, credentials.UserName, realm));
        }

        private static byte[] CreateXorPeerAddressAttributes(IPEndPoint peerEndPoint)
        {
            return
                ArrayMethods.CombineByteArrays(new List<byte[]>
                {
                    TurnConstants.XorPeerAddressAttribute,
                    TurnConstants.XorPeerAdressMessageLength,
                    TurnConstants.IpProtocol,
                    GetValidPortBytes(peerEndPoint.Port),
                    GetValidAddressBytes(peerEndPoint.Address)
                });
        }

        /// <summary>
        /// Produces the two-byte port in network order, each byte XORed with one of the first two
        /// cookie bytes. On a little-endian machine BitConverter gives the int's bytes low-first,
        /// so index 1 is the high byte. For example, port 8080 (0x1F90) gives [0x90, 0x1F, 0, 0],
        /// and the result is [0x1F ^ cookie[0], 0x90 ^ cookie[1]].
        /// </summary>
        private static byte[] GetValidPortBytes(int port)
        {
            var peerPortBytes = BitConverter.GetBytes(port);

            return new[]
            {
                (byte)(peerPortBytes[1] ^ TurnConstants.MagicCookie[0]),
                (byte) (peerPortBytes[0] ^ TurnConstants.MagicCookie[1])
            };
        }

        /// <summary>
        /// XORs each of the first four address bytes with the matching cookie byte, which is the
        /// IPv4 layout. GetAddressBytes already returns them in network order, so no swap is
        /// needed.
        /// </summary>
        private static byte[] GetValidAddressBytes(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            return new[]
            {
                (byte) (bytes[0] ^ TurnConstants.MagicCookie[0]),
                (byte) (bytes[1] ^ TurnConstants.MagicCookie[1]),
                (byte) (bytes[2] ^ TurnConstants.MagicCookie[2]),
                (byte) (bytes[3] ^ TurnConstants.MagicCookie[3])
            };
        }
    }
}
