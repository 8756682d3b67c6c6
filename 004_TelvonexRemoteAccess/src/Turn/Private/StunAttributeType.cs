/*
 * Maps STUN and TURN attribute type codes to names. Codes below 0x8000 are comprehension-required,
 * and codes from 0x8000 up are comprehension-optional.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    public enum StunAttributeType
    {
        Unknown = 0x0000,
        MappedAddress = 0x0001,
        UserName = 0x0006,
        MessageIntegrity = 0x0008,
        /// <summary>
        /// 0x009 has the same value as 0x0009.
        /// </summary>
        ErrorCode = 0x009,
        UnknownAttributes = 0x000A,
        Lifetime = 0x000D,
        Realm = 0x0014,
        Nonce = 0x0015, // http://tools.ietf.org/html/rfc5389#section-15.8
        XorRelayedAddress = 0x0016, // http://tools.ietf.org/html/rfc5766#section-14.5
        XorMappedAddress = 0x0020, // 32

        /// <summary>
        /// Same code as the bytes in TurnConstants.ConnectionIdAttribute.
        /// </summary>
        ConnectionId = 0x002a,
        Software = 0x8022, // 32802
        AlternateServer = 0x8023, // 32803
        Fingerprint = 0x8028, // 32808
        ReponseOrigin = 0x802B,
        OtherAddress = 0x802C // 32812	
    }
}
