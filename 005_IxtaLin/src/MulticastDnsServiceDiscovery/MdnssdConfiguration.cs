namespace IxtaLin.MulticastDnsServiceDiscovery
{
    using Newtonsoft.Json;

    /// <summary>
    /// Represents Multicast DNS configuration.
    /// </summary>
    public class MdnssdConfiguration
    {
        /// <summary>
        /// Defaults to enabled, so a configuration built without setting Enabled turns discovery on
        /// when sent.
        /// </summary>
        public MdnssdConfiguration()
        {
            this.Enabled = true;
        }

        /// <summary>
        /// Gets or sets the value indicating whether enabled or not.
        /// </summary>
        [JsonProperty(PropertyName = "enabled")]
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the friendly name of the device.
        /// </summary>
        [JsonProperty(PropertyName = "friendlyName")]
        public string FriendlyName { get; set; }
    }
}
