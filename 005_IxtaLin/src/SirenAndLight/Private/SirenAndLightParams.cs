/*
 * JSON parameter object for start and stop, serialized as {"profile": name}.
 */
using Newtonsoft.Json;

namespace IxtaLin.SirenAndLight.Private
{
    internal class SirenAndLightParams
    {
        [JsonProperty(PropertyName = "profile")]
        public string Profile { get; set; }
    }
}
