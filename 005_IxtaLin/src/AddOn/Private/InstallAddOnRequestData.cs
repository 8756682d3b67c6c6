using Newtonsoft.Json;

namespace IxtaLin.AddOn.Private
{
    /// <summary>
    /// Defines the data sent to the install AddOn service
    /// </summary>
    internal class InstallAddOnRequestData
    {
        /// <summary>
        /// Property names follow the JSON keys of the install request, not the C# names.
        /// </summary>
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }
        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

    }
}
