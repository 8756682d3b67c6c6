/*
 * Pairs a language name with its locale string, both mapped from lower-case JSON keys.
 */
using Newtonsoft.Json;

namespace IxtaLin.DeviceFeatureControl
{
    public class FeaturesLanguage
    {
        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        [JsonProperty(PropertyName = "locale")]
        public string Locale { get; set; }

    }
}
