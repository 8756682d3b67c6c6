/*
 * Builds TURN refresh requests as raw STUN bytes for an existing allocation, either to extend it
 * or, with the delete attribute appended, to end it. Both public methods build in the same order:
 * the software attribute, then authentication attributes from the allocation's nonce and realm
 * plus the user name, then a STUN header over those attributes. Last comes a message integrity
 * attribute, computed over header and attributes with the user name, password and realm and
 * appended at the end. The injected software info supplies the name written into each request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Telvonex.RemoteAccess.Common;
using Telvonex.RemoteAccess.Connection;
using Telvonex.Core.Contracts;

namespace Telvonex.RemoteAccess.Turn.Private
{
    internal class RefreshAllocationRequestBuilder : IRefreshAllocationRequestBuilder
    {
        private readonly ISoftwareInfo softwareInfo;

        public RefreshAllocationRequestBuilder(ISoftwareInfo softwareInfo)
        {
            this.softwareInfo = softwareInfo;
        }

        /// <summary>
        /// The integrity attribute is computed over the exact bytes returned by
        /// CreateRefreshAllocationStunMessage, so it has to be built after that step and appended
        /// after those bytes.
        /// </summary>
        public byte[] CreateAllocationRefreshRequest(byte[] transactionId, RefreshAllocationRequest refreshAllocationRequest)
        {
            var software = CreateSoftwareAttribute();

            var authenticationAttributes = CreateAuthAttributes(
                refreshAllocationRequest.AllocationResult.Nonce,
                refreshAllocationRequest.Credentials,
                refreshAllocationRequest.AllocationResult.Realm);

            var attributes = ArrayMethods.CombineByteArrays(software, authenticationAttributes);
            var stunMessage = CreateRefreshAllocationStunMessage(transactionId, attributes);

            var messageIntegrityAttribute = RequestBuilderMethods.CreateMessageIntegrityAttribute(
                stunMessage,
                refreshAllocationRequest.Credentials.UserName,
                refreshAllocationRequest.Credentials.Password,
                refreshAllocationRequest.AllocationResult.Realm.ToArray());

            return ArrayMethods.CombineByteArrays(stunMessage, messageIntegrityAttribute);
        }

        public byte[] CreateDeleteAllocationRequest(byte[] transactionId, RefreshAllocationRequest refreshAllocationRequest)
        {
            var software = CreateSoftwareAttribute();

            var authenticationAttributes = CreateAuthAttributes(
                refreshAllocationRequest.AllocationResult.Nonce,
                refreshAllocationRequest.Credentials,
                refreshAllocationRequest.AllocationResult.Realm);

            // Identical to the refresh request except that DeleteAllocation.Attribute is appended
            // after the authentication attributes and before the integrity attribute, so it is
            // covered by the integrity check.
            var attributes = ArrayMethods.CombineByteArrays(software, authenticationAttributes).Concat(DeleteAllocation.Attribute).ToArray();
            var stunMessage = CreateRefreshAllocationStunMessage(transactionId, attributes);

            var messageIntegrityAttribute = RequestBuilderMethods.CreateMessageIntegrityAttribute(
                stunMessage,
                refreshAllocationRequest.Credentials.UserName,
                refreshAllocationRequest.Credentials.Password,
                refreshAllocationRequest.AllocationResult.Realm.ToArray());

            return ArrayMethods.CombineByteArrays(stunMessage, messageIntegrityAttribute);
        }

        private static byte[] CreateRefreshAllocationStunMessage(byte[] transactionId, byte[] dataMessage)
        {
            // The header length already counts the integrity attribute that callers append
            // afterwards, so it matches the final message; for 60 attribute bytes the header
            // carries 60 + MessageIntegrityAttributeLength, cast to ushort.
            var messageLength = dataMessage.Length + TurnConstants.MessageIntegrityAttributeLength;
            var stunMsg = ArrayMethods.CombineByteArrays(
                RequestBuilderMethods.CreateStunHeader(
                    StunRequestMessage.RefreshAllocationRequestMessage,
                    ArrayMethods.GetBytes((ushort)messageLength),
                    transactionId),
                dataMessage);

            return stunMsg;
        }

        private static byte[] CreateAuthAttributes(
            IReadOnlyList<byte> nonce,
            NetworkCredential credentials,
            IReadOnlyList<byte> realm)
        {
            // The password is not passed here; it is used only when the integrity attribute is
            // computed.
            return RequestBuilderMethods.CreateAuthAttributes(nonce, credentials.UserName, realm);
        }

        private byte[] CreateSoftwareAttribute()
        {
            var softwareName = softwareInfo.SoftwareName;

            // Names of 128 characters or more are rejected before any bytes are built.
            Parameter.Requires(softwareName.Length < 128);
            var attributes = new List<byte[]>();
            attributes.Add(new[] { TurnConstants.SoftwareAttribute[0], TurnConstants.SoftwareAttribute[1] });
            // The length field carries the name's character count without padding, while the value
            // bytes go through AddPadding; with ASCII encoding the character count equals the byte
            // count.
            attributes.Add(ArrayMethods.GetBytes((ushort)softwareName.Length));
            attributes.Add(RequestBuilderMethods.AddPadding(softwareName.Length, Encoding.ASCII.GetBytes(softwareName)));
            return ArrayMethods.CombineByteArrays(attributes);
        }
    }
}
