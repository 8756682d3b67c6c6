namespace IxtaLin.Mqtt.Properties
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the connect message propert.
    /// </summary>
    public class ConnectMessageProperty
    {
        /// <summary>
        /// The retain and qos parameters default to null, and null values are omitted from the
        /// JSON.
        /// </summary>
        public ConnectMessageProperty(bool useDefault, string topic, string message, bool? retain = null, int? qos = null)
        {
            // UseDefault is always serialized, while an empty-string topic or message is still
            // sent because only null counts as default.
            this.UseDefault = useDefault;
            this.Topic = topic;
            this.Message = message;
            this.Retain = retain;
            this.Qos = qos;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the default value should be used.
        /// </summary>
        [JsonProperty(PropertyName = "useDefault")]
        public bool UseDefault { get; set; }

        /// <summary>
        /// Gets or sets the topic.
        /// </summary>
        [JsonProperty(PropertyName = "topic", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Topic { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        [JsonProperty(PropertyName = "message", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether messages should be retained.
        /// </summary>
        [JsonProperty(PropertyName = "retain", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? Retain { get; set; }

        /// <summary>
        /// Gets or sets the quality of service.
        /// </summary>
        [JsonProperty(PropertyName = "qos", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int? Qos { get; set; }
    }
}
