/*
 * Deserialization target for the RAID status reply, mapping the JSON raids array onto Raids.
 */
namespace IxtaLin.RaidManagement.Private
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    internal class GetStatusResponseDataRaids
    {
        [JsonProperty(PropertyName = "raids")]
        public IEnumerable<RaidDiskStatusContainer> Raids { get; set; }
    }
}
