using Newtonsoft.Json;

namespace IxtaLin.ApiVersion
{
    /// <summary>
    /// Mirrors the JSON reply to getSupportedVersions. ResponseData is pre-created so a default
    /// instance has an empty version list rather than null.
    /// </summary>
    public class GetSupportedVersionsResponse
    {
        public GetSupportedVersionsResponse()
        {
            ResponseData = new ApiVersions();
        }

        /// <summary>
        /// The Telvonex API version belonging to the defined version.
        /// </summary>
        [JsonProperty(PropertyName = "apiVersion")]
        public string ApiVersion { get; set; }

        /// <summary>
        /// The requested BRANENOR API method.
        /// </summary>
        [JsonProperty(PropertyName = "method")]
        public string Method { get; set; }

        /// <summary>
        /// BRANENOR data containin supported BRANENOR versions.
        /// </summary>
        [JsonProperty(PropertyName = "data")]
        public ApiVersions ResponseData { get; set; }
    }
}
