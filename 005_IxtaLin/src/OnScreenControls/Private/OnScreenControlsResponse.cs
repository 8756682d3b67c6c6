using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaLin.OnScreenControls.Private
{
    /// <summary>
    /// The JSON reply of the on-screen controls API: its data (groups by language) or an error.
    /// </summary>
    internal class OnScreenControlsResponse
    {
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty(PropertyName = "context")]
        public string Context { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }

        [JsonProperty(PropertyName = "data")]
        public JObject OnScreenControlsResponseData { get; set; }

        [JsonProperty(PropertyName = "error")]
        public OnScreenControlsResponseError Error { get; set; }
    }
}
