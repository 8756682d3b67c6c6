/*
 * Holds the firmware management status that the device reports. It gives the active firmware
 * version and part, the inactive version, whether the active firmware is committed, and the last
 * upgrade time as raw text. The JsonProperty names map camel-case JSON fields onto read-only
 * properties, which Newtonsoft.Json fills through the matching constructor parameters.
 */
using Newtonsoft.Json;

namespace IxtaLin.FirmwareManagement
{
    public class FirmwareManagementStatus
    {
        public FirmwareManagementStatus(string activeFirmwareVersion,
            string activeFirmwarePart,
            string inactiveFirmwareVersion,
            bool isCommitted,
            string lastUpgradeAt
        )
        {
            ActiveFirmwareVersion = activeFirmwareVersion;
            ActiveFirmwarePart = activeFirmwarePart;
            InactiveFirmwareVersion = inactiveFirmwareVersion;
            IsCommitted = isCommitted;
            LastUpgradeAt = lastUpgradeAt;
        }

        [JsonProperty("activeFirmwareVersion")]
        public string ActiveFirmwareVersion { get; }

        [JsonProperty("activeFirmwarePart")] public string ActiveFirmwarePart { get; }

        [JsonProperty("inactiveFirmwareVersion")]
        public string InactiveFirmwareVersion { get; }

        [JsonProperty("isCommitted")] public bool IsCommitted { get; }

        /// <summary>
        /// Kept as a string, so no date parsing or time-zone handling happens here.
        /// </summary>
        [JsonProperty("lastUpgradeAt")] public string LastUpgradeAt { get; }
    }
}
