/*
 * JSON body for a package-manager call, holding the API version string and the method name under
 * lowercase keys.
 */
using Newtonsoft.Json;

namespace IxtaLin.AddOn.Private
{
    internal class ListAllAddOnsRequestData
    {
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }
    }
}
