namespace IxtaLin.NetworkSettings.Responses
{
    using IxtaLin.NetworkSettings.Private;
    using Newtonsoft.Json;

    /// <summary>
    /// The custom converter picks the concrete subtype when reading, since this base is abstract
    /// and cannot be created directly.
    /// </summary>
    [JsonConverter(typeof(BaseDeviceDtoConverter))]
    public abstract class BaseDeviceDto
    {
        /// <summary>
        /// Arguments are given in the order name, mac, bridge, ipv4, ipv6; subclasses must pass
        /// them in this order.
        /// </summary>
        protected BaseDeviceDto(string name, string macAddress, string partOfBridge, Ipv4Dto ipv4, Ipv6Dto ipv6)
        {
            this.Name = name;
            this.MacAddress = macAddress;
            this.Ipv4 = ipv4;
            this.Ipv6 = ipv6;
            this.PartOfBridge = partOfBridge;
        }

        public string Name { get; }

        /// <summary>
        /// The MAC address of the device in hexadecimal notation (format: 00-00-00-00-00-00).
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        public string MacAddress { get; }

        /// <summary>
        /// Null when the device is not a member of a bridge.
        /// </summary>
        public string PartOfBridge { get; }

        /// <summary>
        /// Details about the device's IPv4 settings.
        /// </summary>
        [JsonProperty("IPv4")]
        public Ipv4Dto Ipv4 { get; }

        /// <summary>
        /// Details about the device's IPv6 settings.
        /// </summary>
        [JsonProperty("IPv6")]
        public Ipv6Dto Ipv6 { get; }
    }
}
