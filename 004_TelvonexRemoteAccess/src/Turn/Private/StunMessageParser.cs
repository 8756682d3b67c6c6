/*
 * Turns a raw STUN message into a TurnResponse. Parse reads the message type, transaction id and
 * data length from the fixed header, then walks the attributes that follow one by one and stops
 * after a message integrity attribute. The offset where that attribute begins is used to cut off
 * the bytes before it, which travel with the response so its integrity can be checked later.
 * Multi-byte header and attribute fields are read in network byte order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Telvonex.RemoteAccess.Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// Parses a raw STUN message.
    /// </summary>
    internal class StunMessageParser : IStunMessageParser
    {
        /// <summary>
        /// Byte offsets and sizes within the STUN header and each attribute header: an attribute
        /// starts with a two-byte type and a two-byte length, and the transaction id occupies 12
        /// bytes starting at offset 8.
        /// </summary>
        private const int StunAttributeLengthStartIndex = 2;
        private const int StunAttributeHeaderLength = 4;
        private const int TransactionIdLength = 12;
        private const int TransactionIdStartIndex = 8;
        private const int ThirtyTwoBitBoundary = 4;
        private const int StunMessageLengthStartIndex = 2;

        /// <summary>
        /// Parses a STUN message.
        /// </summary>
        /// <param name="message">The raw STUN message to parse.</param>
        /// <returns>A TurnResponse with the parsed message.</returns>
        public TurnResponse Parse(byte[] message)
        {
            Parameter.RequiresNotNull(message);

            MessageType messageType = GetMessageType(message);
            // If the message ends before byte 20, Skip and Take yield fewer than 12 bytes here
            // instead of failing.
            List<byte> transactionId = message.Skip(TransactionIdStartIndex).Take(TransactionIdLength).ToList();

            int messageDataLength = GetMessageDataLength(message);

            // Only as many bytes as the header's length field declares are parsed, and trailing
            // bytes beyond that are ignored; if the message is shorter than declared, the array
            // comes out shorter and the bounds checks in ParseAttributeData throw.
            var attributesData = ParseAttributeData(message.Skip(TurnConstants.StunHeaderLength).Take(messageDataLength).ToArray(), messageDataLength);
            var requestToBeVerified = ExcludeMessageIntegrityAttribtue(message, attributesData.IndexOfMessageIntegrityAttribute);

            return new TurnResponse(messageType, transactionId, attributesData.Attributes, requestToBeVerified);
        }

        private static IEnumerable<byte> ExcludeMessageIntegrityAttribtue(IEnumerable<byte> message, int indexOfMsgIntegrityAttribute)
        {
            if (indexOfMsgIntegrityAttribute == -1) // -1 if no message integrity attribute
                return message;

            // Keeps the header plus every attribute byte before the integrity attribute; with the
            // integrity attribute at offset 24 of the attribute data, the first StunHeaderLength +
            // 24 bytes remain.
            return message.Take(TurnConstants.StunHeaderLength + indexOfMsgIntegrityAttribute);
        }

        private static AttributesData ParseAttributeData(byte[] messageData, int messageDataLength)
        {
            var attributes = new List<StunAttribute>();
            var readMessage = 0;
            var indexOfMessageIntegrityAttribute = -1;

            // readMessage can step past messageDataLength when the last attribute's padding runs
            // beyond the declared length; the loop then simply ends.
            while (readMessage < messageDataLength)
            {
                if (readMessage + StunAttributeHeaderLength > messageData.Length)
                    throw new TurnCommunicationException("STUN attribute header exceeds message length", null);

                // The length field is read as a signed short, so the ushort cast keeps values of
                // 0x8000 and above positive, e.g. 0x8000 becomes 32768 rather than -32768.
                int attributeDataLength = (ushort)GetStunAttributeLength(messageData, readMessage);
                var attributeType = GetStunAttributeType(messageData, readMessage);

                // Together with the header check above, this keeps the reads and the BlockCopy
                // within the attribute data.
                if (readMessage + StunAttributeHeaderLength + attributeDataLength > messageData.Length)
                    throw new TurnCommunicationException("STUN attribute length exceeds message length", null);
            
                var attributeData = new byte[attributeDataLength];
                Buffer.BlockCopy(messageData, readMessage + StunAttributeHeaderLength, attributeData, 0, attributeDataLength);
            
                attributes.Add(new StunAttribute(attributeType, attributeData));
            
                // Attributes start on four-byte boundaries, so the step includes padding: a 5-byte
                // value gives 4 + 5 + 3 = 12 bytes to the next attribute header.
                var attributeLength = attributeDataLength + StunAttributeHeaderLength + CalculatePadding(attributeDataLength);
                readMessage += attributeLength;

                // Attributes placed after the integrity attribute are not parsed into the list.
                if (attributeType == StunAttributeType.MessageIntegrity)
                {
                    indexOfMessageIntegrityAttribute = readMessage - attributeLength; // where does message Integrity start
                    break;
                }
            }

            return new AttributesData(attributes, indexOfMessageIntegrityAttribute);
        }

        private class AttributesData
        {
            public AttributesData(List<StunAttribute> attributes, int indexOfMessageIntegrityAttribute)
            {
                Attributes = attributes;
                IndexOfMessageIntegrityAttribute = indexOfMessageIntegrityAttribute;
            }

            public List<StunAttribute> Attributes { get; private set; }
            public int IndexOfMessageIntegrityAttribute { get; private set; }
        }

        private static short GetStunAttributeLength(byte[] messageData, int readMessage)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt16(messageData, readMessage + StunAttributeLengthStartIndex));
        }

        private static int CalculatePadding(int messageLength)
        {
            // Returns the number of bytes needed to reach the next multiple of four: 0 for 8, 3
            // for 5, 1 for 7.
            if (messageLength % ThirtyTwoBitBoundary != 0)
                return ThirtyTwoBitBoundary - messageLength % ThirtyTwoBitBoundary;

            return 0;
        }

        private static StunAttributeType GetStunAttributeType(byte[] messageData, int readMessage)
        {
            int attributeTypeAsInt = (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(messageData, readMessage));
            StunAttributeType result = StunAttributeType.Unknown;
            // Values not in the enum map to Unknown and are logged as four hex digits instead of
            // failing, so the attribute still appears in the list with its value bytes.
            if (Enum.IsDefined(typeof(StunAttributeType), attributeTypeAsInt))
                result = (StunAttributeType)attributeTypeAsInt;
            else
                Log.Info("Unknown STUN attribute: {0}", attributeTypeAsInt.ToString("X4", CultureInfo.InvariantCulture));

            return result;
        }

        private static MessageType GetMessageType(byte[] message)
        {
            // Unknown types become MessageType.Unknown with a warning rather than an exception.
            int messageTypeAsInt = IPAddress.NetworkToHostOrder(BitConverter.ToInt16(message, 0));
            MessageType result = MessageType.Unknown;
            if (Enum.IsDefined(typeof(MessageType), messageTypeAsInt))
                result = (MessageType)messageTypeAsInt;
            else
                Log.Warn("Unknown STUN message type: {0}", messageTypeAsInt.ToString("X4", CultureInfo.InvariantCulture));

            return result;
        }

        private static int GetMessageDataLength(byte[] message)
        {
            // The ushort cast keeps lengths of 0x8000 and above positive.
            return (ushort)IPAddress.NetworkToHostOrder(BitConverter.ToInt16(message, StunMessageLengthStartIndex));
        }
    }
}
