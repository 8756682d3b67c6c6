/*
 * Builds the byte pieces of outgoing STUN/TURN requests: the header, a random transaction id, the
 * USERNAME, NONCE and REALM attributes, and the MESSAGE-INTEGRITY attribute. Each attribute is a
 * two-byte type, a two-byte length of the unpadded value, then the value zero-padded to a multiple
 * of four bytes. Integrity is an HMAC keyed with the MD5 of "user:realm:password" over whatever
 * bytes the caller passes, so those bytes must be the message as it stands before the integrity
 * attribute is appended.
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Telvonex.RemoteAccess.Common;

namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Helper methods for construction of stun and turn messages
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal static class RequestBuilderMethods
	{
		/// <summary>
		/// Type, length, magic cookie, then transaction id; with 2-, 2- and 12-byte inputs this
		/// gives the 20 bytes of StunHeaderLength.
		/// </summary>
		public static byte[] CreateStunHeader(byte[] messageType, byte[] messageLength, byte[] transactionId) => ArrayMethods.CombineByteArrays(new List<byte[]>
			{
				messageType,
				messageLength,
				TurnConstants.MagicCookie,
				transactionId
			});

		/// <summary>
		/// Twelve bytes from the cryptographic random generator, the size the 20-byte header layout
		/// expects.
		/// </summary>
		public static byte[] CreateTransactionId()
		{
			using (var random = new RNGCryptoServiceProvider())
			{
				var transactionId = new byte[12];
				random.GetBytes(transactionId);
				return transactionId;
			}
		}

		/// <summary>
		/// The header declares a 20-byte value, so the integrity returned must be 20 bytes long for
		/// the 24-byte MessageIntegrityAttributeLength to hold.
		/// </summary>
		public static byte[] CreateMessageIntegrityAttribute(byte[] fullStunMessage, string userName, string password, byte[] realm)
		{
			var attributeHeader = new[]
				{
					TurnConstants.MessageIntegrityAttribute[0],
					TurnConstants.MessageIntegrityAttribute[1],
					(byte) 0,
					(byte) 20
				};
			var integrity = CreateMessageIntegrity(fullStunMessage, userName, password, realm);
			return ArrayMethods.CombineByteArrays(attributeHeader, integrity);
		}

		/// <summary>
		/// Realm bytes are decoded as UTF-8 text to form the key string;
		/// TurnProtocolMessage.VerifyMessageIntegrity calls this too, so sending and checking share
		/// one key derivation.
		/// </summary>
		public static byte[] CreateMessageIntegrity(byte[] data, string userName, string password, byte[] realm)
		{
			using (var hmac = HMAC.Create("System.Security.Cryptography.HMAC"))
			using (var md5 = MD5.Create())
			{
				var keyString = $"{userName}:{Encoding.UTF8.GetString(realm)}:{password}";
				var key = md5.ComputeHash(Encoding.UTF8.GetBytes(keyString));
				hmac.Key = key;
				return hmac.ComputeHash(data);
			}
		}

		/// <summary>
		/// Order is USERNAME, NONCE, REALM, each padded on its own, so the combined length is
		/// always a multiple of four.
		/// </summary>
		public static byte[] CreateAuthAttributes(IReadOnlyList<byte> nonce, string userName, IReadOnlyList<byte> realm)
		{
			var usernameAttribute = CreateUserNameAttribute(Encoding.UTF8.GetBytes(userName));
			var nonceAttribute = CreateNonceAttribute(nonce.ToArray());
			var realmAttribute = CreateRealmAttribute(realm.ToArray());
			return ArrayMethods.CombineByteArrays(new[] { usernameAttribute, nonceAttribute, realmAttribute });
		}

		/// <summary>
		/// length is the unpadded value length, not the array length; e.g. 5 gives 5 % 4 = 1 and
		/// three zero bytes appended, 8 gives none and the same array back.
		/// </summary>
		public static byte[] AddPadding(int length, byte[] arrayToPad)
		{
			var toPad = length % 4 == 0 ? 0 : 4 - length % 4;
			if (toPad == 0)
			{
				return arrayToPad;
			}
			return ArrayMethods.CombineByteArrays(arrayToPad, new byte[toPad]);
		}

		private static byte[] CreateUserNameAttribute(byte[] userName)
		{
			// The (ushort) cast keeps only the low 16 bits, so names longer than 65535 bytes get a
			// wrong length field.
			var lengthBytes = ArrayMethods.GetBytes((ushort)userName.Length);
			var attribute = new byte[userName.Length + 4];
			attribute[0] = TurnConstants.UsernameAttribute[0];
			attribute[1] = TurnConstants.UsernameAttribute[1];
			attribute[2] = lengthBytes[0];
			attribute[3] = lengthBytes[1];
			for (var i = 0; i < userName.Length; i++)
			{
				attribute[i + 4] = userName[i];
			}

			return AddPadding(userName.Length, attribute);
		}

		/// <summary>
		/// Same layout as the username and nonce attributes, but assembled by concatenation instead
		/// of copying into a sized array.
		/// </summary>
		private static byte[] CreateRealmAttribute(byte[] realm)
		{
			var typeAndLength = ArrayMethods.CombineByteArrays(TurnConstants.RealmAttribute,
				ArrayMethods.GetBytes((ushort)realm.Length));
			var attribute = ArrayMethods.CombineByteArrays(typeAndLength, realm);
			return AddPadding(realm.Length, attribute);
		}

		private static byte[] CreateNonceAttribute(byte[] nonce)
		{
			var lengthBytes = ArrayMethods.GetBytes((ushort)nonce.Length);
			var attribute = new byte[nonce.Length + 4];
			attribute[0] = TurnConstants.NonceAttribute[0];
			attribute[1] = TurnConstants.NonceAttribute[1];
			attribute[2] = lengthBytes[0];
			attribute[3] = lengthBytes[1];
			for (var i = 0; i < nonce.Length; i++)
			{
				attribute[i + 4] = nonce[i];
			}

			return AddPadding(nonce.Length, attribute);
		}
	}
}
