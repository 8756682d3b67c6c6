/*
 * Holds one parsed STUN/TURN message: its type, transaction id and attributes, plus the raw bytes
 * that came before its integrity attribute. GetErrorAttributes turns each ERROR-CODE attribute
 * into a StunError. VerifyMessageIntegrity recomputes the HMAC over the stored bytes with the
 * caller's credentials and realm and compares it with the received value. TurnResponse derives
 * from it without adding members.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Telvonex.Core.Contracts;
using Telvonex.RemoteAccess.Turn.Private;

namespace Telvonex.RemoteAccess.Turn
{
	internal class TurnProtocolMessage
	{
		/// <summary>
		/// The maximum error number.
		/// </summary>
		private const int MaxErrorNumber = 99;

		/// <summary>
		/// The maximum error class.
		/// </summary>
		private const int MaxErrorClass = 6;

		/// <summary>
		/// The minimum error class
		/// </summary>
		private const int MinErrorClass = 3;

		/// <summary>
		/// Index of the error class with the value.
		/// </summary>
		private const int ErrorClassIndex = 2;

		/// <summary>
		/// Index of the error number.
		/// </summary>
		private const int ErrorNumberIndex = 3;

		/// <summary>
		/// Index in the array wher the error reason starts.
		/// </summary>
		private const int ErrorReasonStartIndex = 4;

		/// <summary>
		/// Kept so the check hashes exactly the bytes the sender hashed; it is turned into an array
		/// again at each verification.
		/// </summary>
		private readonly IEnumerable<byte> _messageWithoutIntegrityAttribute;

		public TurnProtocolMessage(MessageType messageType, IReadOnlyList<byte> transactionId, IReadOnlyList<StunAttribute> attributes, IEnumerable<byte> messageWithoutIntegrityAttribute)
		{
			Parameter.RequiresNotNull(transactionId, nameof(transactionId));
			Parameter.RequiresNotNull(attributes, nameof(attributes));
			Parameter.RequiresNotNull(messageWithoutIntegrityAttribute, nameof(messageWithoutIntegrityAttribute));
			_messageWithoutIntegrityAttribute = messageWithoutIntegrityAttribute;
			MessageType = messageType;
			TransactionId = transactionId;
			Attributes = attributes;
		}

		public MessageType MessageType { get; }

		public IReadOnlyList<byte> TransactionId { get; }

		public IReadOnlyList<StunAttribute> Attributes { get; }

		/// <summary>
		/// ToList parses every error attribute at once, so one attribute with an out-of-range class
		/// or number makes the whole call throw.
		/// </summary>
		public IReadOnlyList<StunError> GetErrorAttributes() => Attributes.Where(a => a.AttributeType == StunAttributeType.ErrorCode).Select(e => ParseError(e.Value)).ToList();

		public virtual void VerifyMessageIntegrity(NetworkCredential credentials, IReadOnlyList<byte> realm)
		{
			var messageIntegrity = Attributes.FirstOrDefault(a => a.AttributeType == StunAttributeType.MessageIntegrity);
			// A message without an integrity attribute passes without any check.
			if (messageIntegrity == null) return;
			// The realm must be the one used when sending, since it is part of the HMAC key.
			var messageIntegrityToCompare = RequestBuilderMethods.CreateMessageIntegrity(_messageWithoutIntegrityAttribute.ToArray(), credentials.UserName, credentials.Password, realm.ToArray());
			if (messageIntegrityToCompare.SequenceEqual(messageIntegrity.Value)) return;
			throw new TurnCommunicationException("Message integrity verifcation failed");
		}

		/// <summary>
		/// Bytes 0–1 are not read, byte 2 is the class, byte 3 the number, and the rest is reason
		/// text; e.g. class 4 and number 1 give code 401, class 4 and number 38 give 438.
		/// </summary>
		private static StunError ParseError(IReadOnlyList<byte> errorValue)
		{
			var errorClass = errorValue[ErrorClassIndex];
			if (errorClass < MinErrorClass || errorClass > MaxErrorClass)
			{
				throw new TurnCommunicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected error class. Must be between {0} and {1}. Was: {2}", MinErrorClass, MaxErrorClass, errorClass));
			}
			var errorNumber = errorValue[ErrorNumberIndex];
			if (errorNumber > MaxErrorNumber)
			{
				throw new TurnCommunicationException(string.Format(CultureInfo.InvariantCulture, "Unexpected error number. Must be between 0 and {0}. Was: {1}", MaxErrorNumber, errorNumber));
			}
			// A value of exactly four bytes yields an empty reason; a shorter value fails earlier
			// on the index reads.
			var errorReason = Encoding.UTF8.GetString(errorValue.ToArray(), ErrorReasonStartIndex, errorValue.Count - ErrorReasonStartIndex);
			return new StunError(errorClass * 100 + errorNumber, errorReason);
		}
	}
}
