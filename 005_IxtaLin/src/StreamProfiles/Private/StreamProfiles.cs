/*
 * Body shape under the streamProfile key, used to send profiles for create and update and to
 * receive the list reply; the sequence is stored as passed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.StreamProfiles.Private
{
    [JsonObject]
    internal class StreamProfiles
    {
        public StreamProfiles(IEnumerable<StreamProfile> streamProfileDtos)
        {
            StreamProfileDtos = streamProfileDtos;
        }
        
        [JsonProperty("streamProfile")]
        public IEnumerable<StreamProfile> StreamProfileDtos { get; set; }
    }
}
