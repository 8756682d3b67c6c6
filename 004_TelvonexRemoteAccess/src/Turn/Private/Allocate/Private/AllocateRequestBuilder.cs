/*
 * Builds the raw bytes of TURN Allocate requests in two forms. The unsigned first request carries
 * only the transport and software attributes. The signed request adds the username, realm and
 * nonce attributes and ends with a message-integrity attribute. Both forms start with a STUN
 * header built from the request type, a 16-bit body length and the caller's transaction ID. The
 * software attribute is rebuilt on each call from the injected software info.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.RemoteAccess.Common;
using Telvonex.RemoteAccess.Connection;


namespace Telvonex.RemoteAccess.Turn.Private.Allocate.Private {
    internal class AllocateRequestBuilder : IAllocateRequestBuilder {
        private readonly ISoftwareInfo softwareInfo;

        public AllocateRequestBuilder(ISoftwareInfo softwareInfo) {
            this.softwareInfo = softwareInfo;
        }

        public byte[] CreateAllocateRequest(IReadOnlyList<byte> nonce, NetworkCredential credentials, IReadOnlyList<byte> realm, byte[] transactionId) {
            var softwareAttribute = CreateSoftwareAttribute();
            var authAttributes = RequestBuilderMethods.CreateAuthAttributes(nonce, credentials.UserName, realm);

            var messageBytes = ArrayMethods.CombineByteArrays(new[] {Transport.Attribute, softwareAttribute, authAttributes});

            // The header length must already count the integrity attribute that is appended later,
            // because STUN computes that attribute over a header whose length field includes it.
            // The ushort cast keeps only the low 16 bits.
            var requestLength = messageBytes.Length + TurnConstants.MessageIntegrityAttributeLength;

            var dataMessage = ArrayMethods.CombineByteArrays(
                    RequestBuilderMethods.CreateStunHeader(StunRequestMessage.AllocateRequestMessage, ArrayMethods.GetBytes((ushort)requestLength), transactionId), messageBytes);


            var messageIntegrityAttribute = RequestBuilderMethods.CreateMessageIntegrityAttribute(dataMessage, credentials.UserName, credentials.Password, realm.ToArray());

            return ArrayMethods.CombineByteArrays(dataMessage, messageIntegrityAttribute);
        }

        public byte[] CreateUnauthorizedAllocateRequest(byte[] transactionId) {
            // No integrity attribute follows here, so the header length is exactly the byte count
            // of these two attributes.
            var unauthorizedMessage = ArrayMethods.CombineByteArrays(Transport.Attribute, CreateSoftwareAttribute());

            return ArrayMethods.CombineByteArrays(
                RequestBuilderMethods.CreateStunHeader(StunRequestMessage.AllocateRequestMessage, ArrayMethods.GetBytes((ushort)unauthorizedMessage.Length), transactionId), unauthorizedMessage);
        }

        private byte[] CreateSoftwareAttribute() {
            var software = softwareInfo.SoftwareName;
            // STUN limits the SOFTWARE value to fewer than 128 characters. ASCII encoding gives
            // one byte per character, so Length is also the unpadded byte count written into the
            // length field.
            Parameter.Requires(software.Length < 128);
            var softwareMessage = new List<byte[]> {
                    new[] {TurnConstants.SoftwareAttribute[0], TurnConstants.SoftwareAttribute[1]}, ArrayMethods.GetBytes((ushort)software.Length),
                    RequestBuilderMethods.AddPadding(software.Length, Encoding.ASCII.GetBytes(software))
            };

            return ArrayMethods.CombineByteArrays(softwareMessage);
        }
    }
}
