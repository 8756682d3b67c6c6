/*
 * Two reply shapes of the decoder JSON API: a list of ids and a single id, each read from its own
 * JSON field.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.Decoder.Private
{
    internal class DecoderIds
    {
        public DecoderIds(IReadOnlyList<long> ids)
        {
            Ids = ids;
        }
        
        [JsonProperty("ids")]
        public IReadOnlyList<long> Ids { get; }
    }
    
    internal class DecoderId
    {
        public DecoderId(long id)
        {
            Id = id;
        }
        
        [JsonProperty("id")]
        public long Id { get; }
    }
}
