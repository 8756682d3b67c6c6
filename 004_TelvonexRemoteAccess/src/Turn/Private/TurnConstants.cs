/*
 * Holds the fixed values that STUN and TURN messages are built from: header and attribute sizes,
 * big-endian two-byte attribute codes, and the magic cookie.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    /// <summary>
    /// Contains constants used by Stun and Turn
    /// </summary>
    internal static class TurnConstants
    {
        /// <summary>
        /// 2 type bytes, 2 length bytes, 4 cookie bytes and 12 transaction id bytes.
        /// </summary>
        internal const int StunHeaderLength = 20;
        /// <summary>
        /// 4-byte attribute header plus 20 value bytes.
        /// </summary>
        internal const int MessageIntegrityAttributeLength = 24;
        internal const int Reserved = 0x00;
        private const int ProtocolFamilyIpV4 = 0x01;

        internal static readonly byte[] ZeroMessageLength = new byte[2];
        internal static readonly byte[] IpProtocol = new byte[] { 0x00, ProtocolFamilyIpV4 };

        internal static readonly byte[] XorPeerAddressAttribute = new byte[] { 0x00, 0x12 };
        /// <summary>
        /// Reserved byte, family byte, 2-byte port and 4-byte IPv4 address.
        /// </summary>
        internal static readonly byte[] XorPeerAdressMessageLength = new byte[] { 0x00, 0x08 };

        internal static readonly byte[] ConnectionIdAttribute = new byte[] { 0x00, 0x2a };
        internal static readonly byte[] ConnectionIdAttributeLength = new byte[] { 0x00, 0x04 };

        internal static readonly byte[] SoftwareAttribute = new byte[] { 0x80, 0x22 };

        internal static readonly byte[] MessageIntegrityAttribute = new byte[] { 0x00, 0x08 };
        internal static readonly byte[] NonceAttribute = new byte[] { 0x00, 0x15 };
        internal static readonly byte[] UsernameAttribute = new byte[] { 0x00, 0x06 };
        internal static readonly byte[] RealmAttribute = new byte[] { 0x00, 0x14 };

        /// <summary>
        /// Fills bytes 4 to 7 of every STUN header.
        /// </summary>
        internal static readonly byte[] MagicCookie = { 0x21, 0x12, 0xA4, 0x42 };     
    }
}
