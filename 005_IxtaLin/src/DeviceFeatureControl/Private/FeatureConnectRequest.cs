/*
 * JSON body sent to the feature CGI: apiVersion as "major.minor", a fresh GUID string as context,
 * and the method name.
 */
using Newtonsoft.Json;

namespace IxtaLin.DeviceFeatureControl.Private
{
    internal class FeatureConnectRequest
    {
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty(PropertyName = "context")]
        public string Context { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }
    }
}
