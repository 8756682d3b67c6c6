/*
 * Request params for setting the target, which PtzAutotrackingClientCommon builds; the object id
 * is written under the JSON key "targetId".
 */
using Newtonsoft.Json;

namespace IxtaLin.PtzAutotracking.Private
{
    internal class PtzAutotrackingSetAutotrackingTargetParams
    {
        public PtzAutotrackingSetAutotrackingTargetParams(int id)
        {
            TargetId = id;
        }

        [JsonProperty("targetId")]
        public int TargetId { get; }
    }
}
