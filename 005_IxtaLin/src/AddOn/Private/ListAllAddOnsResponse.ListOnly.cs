/*
 * Top-level shape of the package-manager reply, with its apiVersion, context, method and data
 * keys.
 */
using Newtonsoft.Json;

namespace IxtaLin.AddOn.Private
{
    internal class ListAllAddOnsResponse
    {
        public ListAllAddOnsResponse()
        {
            // The data is created up front, so a default-constructed response, which the parser
            // returns on failure, still exposes an empty add-on list.
            ResponseData = new ListAllAddOnsResponseData();
        }

        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }
        
        [JsonProperty(PropertyName = "context")]
        public string Context { get; set; }
        
        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }

        [JsonProperty(PropertyName = "data")]
        public ListAllAddOnsResponseData ResponseData { get; set; }
    }
}
