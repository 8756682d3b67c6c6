/*
 * Fixed values for building and parsing STUN/TURN messages; the two-byte arrays are attribute
 * types or value lengths in network byte order.
 */
namespace Telvonex.RemoteAccess.Turn
{
	////////////////////////////////////////////////////////////////////////
	/// <summary>
	/// Constants for Turn/Stun messages and attributes
	/// </summary>
	////////////////////////////////////////////////////////////////////////
	internal static class TurnConstants
	{
		/// <summary>
		/// 2 type bytes + 2 length bytes + 4 cookie bytes + 12 transaction id bytes = 20.
		/// </summary>
		internal const int StunHeaderLength = 20;
		/// <summary>
		/// 4-byte attribute header plus the 20-byte integrity value written by
		/// CreateMessageIntegrityAttribute.
		/// </summary>
		internal const int MessageIntegrityAttributeLength = 24;
		internal const int Reserved = 0;

		//// ReSharper disable once InconsistentNaming
		private const int ProtocolFamilyIpV4 = 1;

		internal static readonly byte[] ZeroMessageLength = new byte[2];
		/// <summary>
		/// Address family 1 as a two-byte field, the lower byte taken from ProtocolFamilyIpV4.
		/// </summary>
		internal static readonly byte[] IpProtocol = { 0x00, ProtocolFamilyIpV4 };
		internal static readonly byte[] XorPeerAddressAttribute = { 0x00, 0x12 };
		internal static readonly byte[] XorPeerAdressMessageLength = { 0x00, 0x08 };
		internal static readonly byte[] ConnectionIdAttribute = { 0x00, 0x2A };
		internal static readonly byte[] ConnectionIdAttributeLength = { 0x00, 0x04 };
		internal static readonly byte[] SoftwareAttribute = { 0x80, 0x22 };
		internal static readonly byte[] MessageIntegrityAttribute = { 0x00, 0x08 };
		internal static readonly byte[] NonceAttribute = { 0x00, 0x15 };
		internal static readonly byte[] UsernameAttribute = { 0x00, 0x06 };
		internal static readonly byte[] RealmAttribute = { 0x00, 0x14 };
		/// <summary>
		/// CreateStunHeader writes it into every header, and ProtocolParser XORs it out of ports
		/// and addresses.
		/// </summary>
		internal static readonly byte[] MagicCookie = { 0x21, 0x12, 0xA4, 0x42 };
	}
}
