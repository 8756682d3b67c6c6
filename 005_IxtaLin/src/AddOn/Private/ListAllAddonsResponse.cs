/*
 * Reply to the getInfo listing, shaped as data.items. It has setters and does not derive from
 * AddonResponseBase, so it has no error field. Both constructors preset empty objects, so JSON
 * that leaves out data or items still gives an empty add-on collection instead of null.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    internal class ListAllAddonsResponse
    {
        public ListAllAddonsResponse()
        {
            ResponseData = new ListAllAddonsResponseData();
        }

        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        [JsonProperty(PropertyName = "context")]
        public string Context { get; set; }

        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }

        [JsonProperty(PropertyName = "data")]
        public ListAllAddonsResponseData ResponseData { get; set; }
    }

    internal class ListAllAddonsResponseData
    {
        public ListAllAddonsResponseData()
        {
            Addons = new List<Addon>();
        }

        [JsonProperty(PropertyName = "items")]
        public IEnumerable<Addon> Addons { get; set; }
    }
}
