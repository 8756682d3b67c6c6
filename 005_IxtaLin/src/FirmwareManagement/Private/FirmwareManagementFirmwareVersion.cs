/*
 * Carries the single firmwareVersion field from upgrade and commit replies, filled by
 * Newtonsoft.Json through the constructor.
 */
using Newtonsoft.Json;

namespace IxtaLin.FirmwareManagement.Private
{
    internal class FirmwareManagementFirmwareVersion
    {
        public FirmwareManagementFirmwareVersion(string firmwareVersion)
        {
            FirmwareVersion = firmwareVersion;
        }

        [JsonProperty("firmwareVersion")] public string FirmwareVersion { get; }
    }
}
