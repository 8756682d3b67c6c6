/*
 * A node in a tree of features: each group has names, nested FeatureGroups and its own Features,
 * both starting as empty lists rather than null. Language carries no JsonProperty attribute,
 * unlike the other properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.DeviceFeatureControl
{
    public class FeatureGroup
    {
        public FeatureGroup()
        {
            FeatureGroups = new List<FeatureGroup>();
            Features = new List<Feature>();
        }

        public string Language { get; set; }
        
        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }
        
        [JsonProperty(PropertyName = "niceName")]
        public string NiceName { get; set; }
        
        [JsonProperty(PropertyName = "featureGroups")]
        public IEnumerable<FeatureGroup> FeatureGroups { get; set; }

        [JsonProperty(PropertyName = "features")]
        public IEnumerable<Feature> Features { get; set; }
    }
}
