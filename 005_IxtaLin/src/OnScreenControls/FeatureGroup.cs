/*
 * Forms a tree of feature groups: each group holds child groups and features, read from the JSON
 * keys "featureGroups" and "features".
 */
namespace IxtaLin.OnScreenControls
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class FeatureGroup
    {
        /// <summary>
        /// Empty lists remain when the JSON omits either key, so such groups need no null checks.
        /// </summary>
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
