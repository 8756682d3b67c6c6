/*
 * JSON name wrapper sent as {"name": value}. The constructor rejects null or whitespace, so every
 * instance built through it carries a non-blank name.
 */
using Telvonex.Core.Contracts;
using Newtonsoft.Json;

namespace IxtaLin.StreamProfiles.Private
{
    [JsonObject]
    internal class StreamProfileName
    {
        public StreamProfileName(string name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(name, nameof(name));
            
            Name = name;
        }
        
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
