/*
 * Outcome of a WLAN station settings test: a result code plus a message, both required and
 * non-null, so a reply missing either fails to deserialize.
 */
using System.Diagnostics.CodeAnalysis;
using IxtaLin.NetworkSettings.Types;
using Newtonsoft.Json;

namespace IxtaLin.NetworkSettings.Responses
{
    /// <summary>
    /// Silences the spelling rule for "Wlan" in identifiers.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Wlan", Justification = "Spelling is correct.")]
    public class TestWlanStationSettings
    {
        public TestWlanStationSettings(TestWlanStationSettingsResultCode code, string message)
        {
            Code = code;
            Message = message;
        }

        [JsonProperty(Required = Required.Always)]
        public TestWlanStationSettingsResultCode Code { get; }

        [JsonProperty(Required = Required.Always)]
        public string Message { get; }
    }
}
