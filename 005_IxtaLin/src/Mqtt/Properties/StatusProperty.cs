namespace IxtaLin.Mqtt.Properties
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents status.
    /// </summary>
    public class StatusProperty
    {
        /// <summary>
        /// Both strings are passed through unchanged from the device.
        /// </summary>
        public StatusProperty(string state, string connectionStatus)
        {
            this.State = state;
            this.ConnectionStatus = connectionStatus;
        }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        [JsonProperty(PropertyName = "state")]
        public string State { get; set; }

        /// <summary>
        /// Gets or sets the connection status.
        /// </summary>
        [JsonProperty(PropertyName = "connectionStatus")]
        public string ConnectionStatus { get; set; }
    }
}
