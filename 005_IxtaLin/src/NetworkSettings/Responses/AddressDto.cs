namespace IxtaLin.NetworkSettings.Responses
{
    using IxtaLin.NetworkSettings.Types;
    using Newtonsoft.Json;

    /// <summary>
    /// Built through the constructor on deserialization. Address, PrefixLength, Origin and Scope
    /// are rejected if null in the JSON; Broadcast may be missing.
    /// </summary>
    public class AddressDto
    {
        public AddressDto(string address, int prefixLength, IpAddressOriginType origin, IpAddressScopeType scope, string broadcast)
        {
            Address = address;
            PrefixLength = prefixLength;
            Origin = origin;
            Scope = scope;
            Broadcast = broadcast;
        }

        /// <summary>
        /// The IP address as a literal (See RFC 3986).
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        public string Address { get; }

        /// <summary>
        /// The bitmask that denotes the network and host part of the address.
        /// 
        /// This parameter must have a value between 1 and 128 (inclusive) if the Type is "IPv6"
        /// or a value between 1 and 32 (inclusive) if the Type is "IPv4".
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        public int PrefixLength { get; }

        /// <summary>
        /// Indicator of how this IP address was acquired.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        public IpAddressOriginType Origin { get; }

        /// <summary>
        /// The scope of the address.
        /// </summary>
        [JsonProperty(Required = Required.DisallowNull)]
        public IpAddressScopeType Scope { get; }

        /// <summary>
        /// The network address, as specified in
        /// RFC 950 Appendix 1.
        /// 
        /// That is, all zeros are the network address,
        /// while all ones are the braodcast address. If this value
        /// exists, this is always an IPv4 address.
        /// </summary>
        public string Broadcast { get; }
    }
}
