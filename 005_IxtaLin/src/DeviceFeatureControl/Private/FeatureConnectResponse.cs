/*
 * Shape of a JSON reply from the feature CGI: it echoes apiVersion, context and method, and
 * carries a free-form data object kept as a raw JObject plus an error object with code and
 * message.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace IxtaLin.DeviceFeatureControl.Private
{
    internal class FeatureConnectResponse
    {
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty(PropertyName = "context")]
        public string Context { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }

        [JsonProperty(PropertyName = "data")]
        public JObject FeatureConnectResponseData { get; set; }

        [JsonProperty(PropertyName = "error")]
        public FeatureConnectResponseError Error { get; set; }
    }
}
