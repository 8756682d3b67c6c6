/*
 * Serializes through FallbackValueEnumConverter with Unknown passed as its argument. Unknown is
 * also the zero default.
 */
using IxtaLin.Common.JsonSerialization;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Types
{
    [JsonConverter(typeof(FallbackValueEnumConverter<IpAddressConfigurationModeType>), IpAddressConfigurationModeType.Unknown)]
    public enum IpAddressConfigurationModeType
    {
        Unknown,
        Static,
        Dhcp
    }
}
