namespace IxtaLin.Mqtt.Properties
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the get supported versions result.
    /// </summary>
    public class GetSupportedVersionsResponse
    {
        /// <summary>
        /// Wraps the list the device returns under "apiVersions".
        /// </summary>
        public GetSupportedVersionsResponse(IReadOnlyList<string> supportedApiVersions)
        {
            this.SupportedApiVersions = supportedApiVersions;
        }

        /// <summary>
        /// Gets or sets the api versions.
        /// </summary>
        [JsonProperty(PropertyName = "apiVersions")]
        public IReadOnlyList<string> SupportedApiVersions { get; set; }
    }
}
