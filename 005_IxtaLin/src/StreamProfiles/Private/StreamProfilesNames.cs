/*
 * Body shape under the streamProfileName key, holding name objects for list and remove requests;
 * the sequence is stored as passed, so a lazy one stays lazy.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.StreamProfiles.Private
{
    [JsonObject]
    internal class StreamProfilesNames
    {
        public StreamProfilesNames(IEnumerable<StreamProfileName> streamProfileNames)
        {
            StreamProfileNames = streamProfileNames;
        }
        
        [JsonProperty("streamProfileName")]
        public IEnumerable<StreamProfileName> StreamProfileNames { get; set; }
    }
}
