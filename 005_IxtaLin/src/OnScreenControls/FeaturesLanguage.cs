/*
 * Pairs a language with its locale, read from the JSON keys "language" and "locale".
 */
using Newtonsoft.Json;

namespace IxtaLin.OnScreenControls
{
    public class FeaturesLanguage
    {
        [JsonProperty(PropertyName = "language")]
        public string Language { get; set; }

        [JsonProperty(PropertyName = "locale")]
        public string Locale { get; set; }
    }
}
