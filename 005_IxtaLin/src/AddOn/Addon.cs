/*
 * Describes one installed add-on as read from JSON, with each property mapped to a fixed JSON
 * name. ListAllAddonsResponseData collects these objects under "items", and the listing method of
 * IAddonClient returns them. Id and Generation together pick the one add-on that start, stop and
 * uninstall act on.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace IxtaLin.Addon
{
    [JsonObject(Title = "item")]
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Since AddOns is not accepted as namespace this is the result.")]
    public class Addon
    {
        [JsonProperty(PropertyName = "generation")]
        public int Generation { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "versionName")]
        public string VersionName { get; set; }

        [JsonProperty(PropertyName = "versionCode")]
        public int VersionCode { get; set; }

        [JsonProperty(PropertyName = "licenseName")]
        public string LicenseName { get; set; }

        [JsonProperty(PropertyName = "signedStatus")]
        public string SignedStatus { get; set; }

        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }
    }
}
