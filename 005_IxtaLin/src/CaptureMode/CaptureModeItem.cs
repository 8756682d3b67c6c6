/*
 * Immutable description of one capture mode returned by the device, filled by Json.NET through its
 * constructor from the camel-case fields captureModeId, enabled and description.
 */
using Newtonsoft.Json;

namespace IxtaLin.CaptureMode
{
    public class CaptureModeItem
    {
        public CaptureModeItem(int captureModeId, bool enabled, string description)
        {
            CaptureModeId = captureModeId;
            Enabled = enabled;
            Description = description;
        }

        [JsonProperty("captureModeId")]
        public int CaptureModeId { get; }

        [JsonProperty("enabled")]
        public bool Enabled { get; }

        [JsonProperty("description")]
        public string Description { get; }
    }
}
