namespace IxtaLin.Mqtt.Properties
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents the ssl property.
    /// </summary>
    public class SslProperty
    {
        /// <summary>
        /// Uses the JSON names "clientCertID" and "CACertID" with this exact casing.
        /// </summary>
        public SslProperty(bool validateServerCert, string clientCertId, string caCertId)
        {
            // ValidateServerCert is always sent, while the certificate ids are omitted when null.
            this.ValidateServerCert = validateServerCert;
            this.ClientCertId = clientCertId;
            this.CaCertId = caCertId;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the server certficate should be validated.
        /// </summary>
        [JsonProperty(PropertyName = "validateServerCert")]
        public bool ValidateServerCert { get; set; }

        /// <summary>
        /// Gets or sets the id of the client certificate.
        /// </summary>
        [JsonProperty(PropertyName = "clientCertID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string ClientCertId { get; set; }

        /// <summary>
        /// Gets or sets the id of the ca certificate.
        /// </summary>
        [JsonProperty(PropertyName = "CACertID", DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string CaCertId { get; set; }
    }
}
