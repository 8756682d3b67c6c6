namespace IxtaLin.Mqtt.Properties
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the request configure client request.
    /// </summary>
    public class ConfigureClientProperty
    {
        /// <summary>
        /// No argument is validated. Zero for the ints and false for autoReconnect are omitted on
        /// serialization.
        /// </summary>
        public ConfigureClientProperty(ServerProperty server, string httpProxy, string httpsProxy, string username, string password, bool? keepExistingPassword, string clientId, int keepAliveInterval, int connectTimeout, bool cleanSession, bool autoReconnect, string deviceTopicPrefix, LastWillTestamentProperty lastWillTestament, ConnectMessageProperty connectMessage, DisconnectMessageProperty disconnectMessage, SslProperty ssl)
        {
            this.Server = server;
            this.HttpProxy = httpProxy;
            this.HttpsProxy = httpsProxy;
            this.Username = username;
            this.Password = password;
            this.KeepExistingPassword = keepExistingPassword;
            this.ClientId = clientId;
            // Because DefaultValueHandling.Ignore is set on these properties, a zero keep-alive or
            // timeout is never sent, so the device keeps its own value.
            this.KeepAliveInterval = keepAliveInterval;
            this.ConnectTimeout = connectTimeout;
            // CleanSession is always serialized, even when false.
            this.CleanSession = cleanSession;
            this.AutoReconnect = autoReconnect;
            this.DeviceTopicPrefix = deviceTopicPrefix;
            this.LastWillTestament = lastWillTestament;
            this.ConnectMessage = connectMessage;
            this.DisconnectMessage = disconnectMessage;
            this.Ssl = ssl;
        }

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        [JsonProperty(PropertyName = "server")]
        public ServerProperty Server { get; set; }

        /// <summary>
        /// Gets or sets the http proxy address.
        /// </summary>
        [JsonProperty(PropertyName = "httpProxy", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string HttpProxy { get; set; }

        /// <summary>
        /// Gets or sets the https proxy address.
        /// </summary>
        [JsonProperty(PropertyName = "httpsProxy", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string HttpsProxy { get; set; }

        /// <summary>
        /// Gets or sets the username.
        /// </summary>
        [JsonProperty(PropertyName = "username", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Username { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [JsonProperty(PropertyName = "password", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Password { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating whether to keep existing password.
        /// </summary>
        [JsonProperty(PropertyName = "keepExistingPassword", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool? KeepExistingPassword { get; set; }

        /// <summary>
        /// Gets or sets the client id.
        /// </summary>
        [JsonProperty(PropertyName = "clientId")]
        public string ClientId { get; set; }

        /// <summary>
        /// Gets or sets the keep alive interval.
        /// </summary>
        [JsonProperty(PropertyName = "keepAliveInterval", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int KeepAliveInterval { get; set; }

        /// <summary>
        /// Gets or sets the connect timeout.
        /// </summary>
        [JsonProperty(PropertyName = "connectTimeout", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public int ConnectTimeout { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating the use of clean session.
        /// </summary>
        [JsonProperty(PropertyName = "cleanSession")]
        public bool CleanSession { get; set; }

        /// <summary>
        /// Gets or sets the flag indicating the client will try to reconnect if network interrupt occurs.
        /// </summary>
        [JsonProperty(PropertyName = "autoReconnect", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public bool AutoReconnect { get; set; }

        /// <summary>
        /// Gets or sets the device topic prefix.
        /// </summary>
        [JsonProperty(PropertyName = "deviceTopicPrefix", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string DeviceTopicPrefix { get; set; }

        /// <summary>
        /// Gets or sets the last will testament that will be sent if the client has an unexpected loss of connection.
        /// </summary>
        [JsonProperty(PropertyName = "lastWillTestament", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public LastWillTestamentProperty LastWillTestament { get; set; }

        /// <summary>
        /// Gets or sets the message that will be sent when a new connection has been established.
        /// </summary>
        [JsonProperty(PropertyName = "connectMessage", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public ConnectMessageProperty ConnectMessage { get; set; }

        /// <summary>
        /// Gets or sets the message that will be sent before disconnecting from the broker.
        /// </summary>
        [JsonProperty(PropertyName = "disconnectMessage", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public DisconnectMessageProperty DisconnectMessage { get; set; }

        /// <summary>
        /// Gets or sets the ssl propety.
        /// </summary>
        [JsonProperty(PropertyName = "ssl")]
        public SslProperty Ssl { get; set; }
    }
}
