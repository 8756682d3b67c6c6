namespace IxtaLin.Mqtt.Properties
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the get client status result.
    /// </summary>
    public class GetClientStatusResponse
    {
        /// <summary>
        /// Pairs the current client state with the configuration the device reports.
        /// </summary>
        public GetClientStatusResponse(StatusProperty status, ConfigureClientProperty config)
        {
            this.Status = status;
            this.Config = config;
        }

        /// <summary>
        /// Gets or sets the status property.
        /// </summary>
        [JsonProperty(PropertyName = "status")]
        public StatusProperty Status { get; set; }

        /// <summary>
        /// Gets or sets the configuration.
        /// </summary>
        [JsonProperty(PropertyName = "config")]
        public ConfigureClientProperty Config { get; set; }
    }
}
