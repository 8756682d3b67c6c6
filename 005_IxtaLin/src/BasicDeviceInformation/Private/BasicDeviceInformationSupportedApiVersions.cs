namespace IxtaLin.BasicDeviceInformation.Private
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// Basic device information result.
    /// </summary>
    internal class BasicDeviceInformationSupportedApiVersions
    {
        /// <summary>
        /// Initializes a new instance of the <see
        /// cref="BasicDeviceInformationSupportedApiVersions"/> class.
        /// </summary>
        /// <param name="supportedApiVersions">
        /// The supported API versions.
        /// </param>
        public BasicDeviceInformationSupportedApiVersions(IReadOnlyList<string> supportedApiVersions)
        {
            // Stored as given; a reply without "apiVersions" leaves this null.
            this.SupportedApiVersions = supportedApiVersions;
        }

        /// <summary>
        /// Gets the supported API versions.
        /// </summary>
        [JsonProperty("apiVersions")]
        public IReadOnlyList<string> SupportedApiVersions { get; private set; }
    }
}
