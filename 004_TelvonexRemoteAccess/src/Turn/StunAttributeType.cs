/*
 * Names STUN and TURN attribute type codes, with Unknown as the zero default.
 */
namespace Telvonex.RemoteAccess.Turn
{
    internal enum StunAttributeType
    {
        Unknown = 0,
        MappedAddress = 0x0001,
        XorMappedAddress = 0x0020,
        UserName = 0x0006,
        ErrorCode = 0x0009,
        UnknownAttributes = 0x000A,
        MessageIntegrity = 0x0008,
        /// <summary>
        /// STUN treats attribute types of 0x8000 and above as comprehension-optional, so a receiver
        /// may ignore them, while lower types must be understood.
        /// </summary>
        Fingerprint = 0x8028,
        ReponseOrigin = 0x802B,
        OtherAddress = 0x802C,
        AlternateServer = 0x8023,
        Software = 0x8022,
        XorPeerAddress = 0x0012,
        Lifetime = 0x000D,
        Realm = 0x0014,
        Nonce = 0x0015,
        ConnectionId = 0x002A,
        XorRelayedAddress = 0x0016,
    }
}
