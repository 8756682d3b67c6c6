/*
 * Gives explicit values 0 to 5 and EnumMember wire strings for each mode. For example,
 * BaseT10FullDuplex is 3 and carries "10BaseT-FD".
 */
using IxtaLin.Common.JsonSerialization;
using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace IxtaLin.NetworkSettings.Types
{
    [JsonConverter(typeof(FallbackValueEnumConverter<WiredLinkModeType>), WiredLinkModeType.Unknown)]
    public enum WiredLinkModeType
    {
        /// <summary>
        /// Unknown has no EnumMember string; it is the converter's fallback argument and the zero
        /// default.
        /// </summary>
        Unknown = 0,

        [EnumMember(Value = "auto")]
        Auto = 1,

        [EnumMember(Value = "10BaseT-HD")]
        BaseT10HalfDuplex = 2,

        [EnumMember(Value = "10BaseT-FD")]
        BaseT10FullDuplex = 3,

        [EnumMember(Value = "100BaseTC-HD")]
        BaseTX100HalfDuplex = 4,

        [EnumMember(Value = "100BaseTC-FD")]
        BaseTX100FullDuplex = 5
    }
}
