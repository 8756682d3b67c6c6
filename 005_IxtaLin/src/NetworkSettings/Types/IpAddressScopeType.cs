/*
 * Uses FallbackValueEnumConverter with Unknown as its argument. Unknown is value 0 and Global is
 * value 5.
 */
using IxtaLin.Common.JsonSerialization;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Types
{
    [JsonConverter(typeof(FallbackValueEnumConverter<IpAddressScopeType>), IpAddressScopeType.Unknown)]
    public enum IpAddressScopeType
    {
        Unknown,
        Nowhere,
        Host,
        Link,
        Site,
        Global
    }
}
