/*
 * Holds a parsed STUN/TURN response: its message type, transaction id, attribute list and the
 * message bytes without the integrity attribute. GetErrorAttributes decodes each error-code
 * attribute into a StunError, which TurnErrorHandler inspects. VerifyMessageIntegrity recomputes
 * the integrity value from the kept bytes plus the caller's credentials and realm, then compares
 * it with the value received. Both methods report problems by throwing a
 * TurnCommunicationException.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Text;
    using Telvonex.Core.Contracts;

    public class TurnResponse
    {
        #region Constructors

        public TurnResponse(
            MessageType messageType,
            IReadOnlyList<byte> transactionId,
            IReadOnlyList<StunAttribute> attributes,
            IEnumerable<byte> messageWithoutIntegrityAttribute)
        {
            Parameter.RequiresNotNull(transactionId);
            Parameter.RequiresNotNull(attributes);
            Parameter.RequiresNotNull(messageWithoutIntegrityAttribute);

            // Kept only for VerifyMessageIntegrity, which turns it into an array on every call and
            // recomputes the integrity value over it.
            this.messageWithoutIntegrityAttribute = messageWithoutIntegrityAttribute;
            this.MessageType = messageType;
            this.TransactionId = transactionId;
            this.Attributes = attributes;
        }

        #endregion

        #region Fields

        private const int MaxErrorNumber = 99;

        private const int MaxErrorClass = 6;

        private const int MinErrorClass = 3;

        /// <summary>
        /// These are offsets into an error-code attribute value: the class is at byte 2, the number
        /// at byte 3, and the UTF-8 reason runs from byte 4 to the end.
        /// </summary>
        private const int ErrorClassIndex = 2;

        private const int ErrorNumberIndex = 3;

        private const int ErrorReasonStartIndex = 4;

        private readonly IEnumerable<byte> messageWithoutIntegrityAttribute;

        #endregion

        public MessageType MessageType { get; private set; }

        public IReadOnlyList<byte> TransactionId { get; private set; }

        public IReadOnlyList<StunAttribute> Attributes { get; private set; }

        public IReadOnlyList<StunError> GetErrorAttributes()
        {
            IEnumerable<StunAttribute> errorAttributes =
                this.Attributes.Where(a => a.AttributeType == StunAttributeType.ErrorCode);

            // Error attributes keep their order from Attributes. A response without any yields an
            // empty list, and a single malformed attribute makes the whole call throw.
            return errorAttributes.Select(e => ParseError(e.Value)).ToList();
        }

        public virtual void VerifyMessageIntegrity(NetworkCredential credentials, IReadOnlyList<byte> realm)
        {
            StunAttribute messageIntegrity = this.Attributes.FirstOrDefault(a => a.AttributeType == StunAttributeType.MessageIntegrity);

            if (messageIntegrity == null)
            {
                throw new TurnCommunicationException("No message integrity attribute in message");
            }

            // Recomputed from the caller's user name, password and realm over the stored bytes
            // that exclude the integrity attribute.
            byte[] newMi = RequestBuilderMethods.CreateMessageIntegrity(
                this.messageWithoutIntegrityAttribute.ToArray(),
                credentials.UserName,
                credentials.Password,
                realm.ToArray());

            // Compares byte for byte with the first integrity attribute, so any difference in
            // length or content fails verification.
            if (newMi.SequenceEqual(messageIntegrity.Value))
            {
                return;
            }

            throw new TurnCommunicationException("Message integrity verifcation failed");
        }

        /// <summary>
        /// Expects a value of at least four bytes. The code is class times 100 plus number, so
        /// class 4 with number 1 gives 401. Because the class must lie between 3 and 6 and the
        /// number between 0 and 99, codes range from 300 to 699.
        /// </summary>
        private static StunError ParseError(IReadOnlyList<byte> errorValue)
        {
            byte errorClass = errorValue[ErrorClassIndex];
            if (errorClass < MinErrorClass || errorClass > MaxErrorClass)
            {
                throw new TurnCommunicationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Unexpected error class. Must be between {0} and {1}. Was: {2}",
                        MinErrorClass,
                        MaxErrorClass,
                        errorClass));
            }

            byte errorNumber = errorValue[ErrorNumberIndex];

            if (errorNumber > MaxErrorNumber)
            {
                throw new TurnCommunicationException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Unexpected error number. Must be between {0} and {1}. Was: {2}",
                        0,
                        MaxErrorNumber,
                        errorNumber));
            }

            // Everything after the first four bytes is the reason phrase, and a value of exactly
            // four bytes yields an empty reason.
            string reason = Encoding.UTF8.GetString(errorValue.ToArray(), ErrorReasonStartIndex, errorValue.Count - ErrorReasonStartIndex);

            var stunError = new StunError(errorClass * 100 + errorNumber, reason);
            return stunError;
        }
    }
}
