namespace IxtaLin.Mqtt.Properties
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the server property.
    /// </summary>
    public class ServerProperty
    {
        /// <summary>
        /// A port of 0 is omitted from the JSON, while protocol and host are always sent, even when
        /// null.
        /// </summary>
        public ServerProperty(string protocol, string host, int port, string basepath, string alpnProtocol)
        {
            this.Protocol = protocol;
            this.Host = host;
            this.Port = port;
            this.Basepath = basepath;
            this.AlpnProtocol = alpnProtocol;
        }

        /// <summary>
        /// Gets or sets the protocol.
        /// </summary>
        [JsonProperty(PropertyName = "protocol")]
        public string Protocol { get; set; }

        /// <summary>
        /// Gets or sets the host.
        /// </summary>
        [JsonProperty(PropertyName = "host")]
        public string Host { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        [JsonProperty(PropertyName = "port", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int Port { get; set; }

        /// <summary>
        /// Gets or sets the base path.
        /// </summary>
        [JsonProperty(PropertyName = "basepath", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Basepath { get; set; }

        /// <summary>
        /// Gets or sets the alpnProtocol.
        /// </summary>
        [JsonProperty(PropertyName = "alpnProtocol", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string AlpnProtocol { get; set; }
    }
}
