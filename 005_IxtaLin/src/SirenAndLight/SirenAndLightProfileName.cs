/*
 * One entry of the profiles array, read from its name field.
 */
using Newtonsoft.Json;

namespace IxtaLin.SirenAndLight
{
    public class SirenAndLightProfileName
    {
        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
