/*
 * Holds the apiVersion and method fields that are serialized as the JSON body of a
 * supported-versions request.
 */
using Newtonsoft.Json;

namespace IxtaLin.ApiVersion.Private
{
    internal class GetSupportedVersionsRequest
    {
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }
    }
}
