/*
 * Carries the enabled flag, which Json.NET writes under the key "enabled" when an instance is
 * serialized as request params.
 */
using Newtonsoft.Json;

namespace IxtaLin.PtzAutotracking.Private
{
    internal class PtzAutotrackingSetAutotrackingStateParams
    {
        public PtzAutotrackingSetAutotrackingStateParams(bool enabled)
        {
            Enabled = enabled;
        }

        [JsonProperty("enabled")]
        public bool Enabled { get; }
    }
}
