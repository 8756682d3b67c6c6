/*
 * Describes one installed add-on as the device's package manager reports it. Newtonsoft.Json fills
 * it from a JSON item, using the keys named in the attributes.
 */
using Newtonsoft.Json;

namespace IxtaLin.AddOn
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", Justification = "Since AddOns is not accepted as namespace this is the result.")]
    [JsonObject(Title = "item")]
    public class AddOn
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        
        [JsonProperty(PropertyName = "versionName")]
        public string VersionName { get; set; }
        
        /// <summary>
        /// A value that cannot be read as an integer makes the whole reply fail to parse, so
        /// ResponseParser falls back to an empty list.
        /// </summary>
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
