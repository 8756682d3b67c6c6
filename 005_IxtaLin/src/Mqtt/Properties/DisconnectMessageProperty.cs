namespace IxtaLin.Mqtt.Properties
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the disconnect message property.
    /// </summary>
    public class DisconnectMessageProperty
    {
        /// <summary>
        /// Has the same shape as the connect and last-will messages. Null values for retain and qos
        /// are left out of the JSON.
        /// </summary>
        public DisconnectMessageProperty(bool useDefault, string topic, string message, bool? retain = null, int? qos = null)
        {
            // UseDefault is always written, while topic, message, retain and qos are written only
            // when non-null.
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
