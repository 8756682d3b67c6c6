/*
 * Uses FallbackValueEnumConverter with Unknown as its argument. EnumMember attributes give the
 * wire names "static", "dhcp" and "linklocal", and "RA" for RouterAdvertisement; Unknown has none.
 */
using IxtaLin.Common.JsonSerialization;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace IxtaLin.NetworkSettings.Types
{
    [JsonConverter(typeof(FallbackValueEnumConverter<IpAddressOriginType>), IpAddressOriginType.Unknown)]
    public enum IpAddressOriginType
    {
        Unknown,

        [EnumMember(Value = "static")]
        Static,

        [EnumMember(Value = "dhcp")]
        Dhcp,

        [EnumMember(Value = "linklocal")]
        LinkLocal,

        [EnumMember(Value = "RA")]
        RouterAdvertisement
    }
}
