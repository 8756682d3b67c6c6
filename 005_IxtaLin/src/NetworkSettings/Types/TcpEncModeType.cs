/*
 * Uses FallbackValueEnumConverter with Unknown as its argument. Unknown is value 0, the default,
 * and the modes follow as 1 to 3.
 */
using System.Diagnostics.CodeAnalysis;
using IxtaLin.Common.JsonSerialization;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Types
{
    [JsonConverter(typeof(FallbackValueEnumConverter<TcpEncModeType>), TcpEncModeType.Unknown)]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Enc", Justification = "Spelling is correct.")]
    public enum TcpEncModeType
    {
        Unknown,
        Disabled,
        AcceptAndInitiate,
        AcceptOnly
    }
}
