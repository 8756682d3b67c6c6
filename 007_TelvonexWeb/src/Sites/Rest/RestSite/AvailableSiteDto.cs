/*
 * Describes a site read from the REST service; Json.NET deserialization fails unless the id, name,
 * version and creation time are all present and non-null.
 */
using System;
using Newtonsoft.Json;

namespace Telvonex.Web.Sites.Rest.RestSite
{
    [JsonObject]
    public class AvailableSiteDto
    {
        [JsonProperty(Required = Required.Always)]
        public int Id { get; set; }

        [JsonProperty(Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty(Required = Required.Always)]
        public int Version { get; set; }

        [JsonProperty(Required = Required.Always)]
        public DateTime Created { get; set; }
    }
}
