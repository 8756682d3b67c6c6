/*
 * Settable body of the getInfo listing request, which RequestBuilder fills and serializes straight
 * to a string.
 */
using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    internal class ListAllAddonsRequestData
    {
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }
    }
}
