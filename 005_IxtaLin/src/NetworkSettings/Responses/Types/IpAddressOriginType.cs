namespace IxtaLin.NetworkSettings.Responses.Types
{
    /// <summary>
    /// Defines the various types of IP address origins
    /// </summary>
    public enum IpAddressOriginType
    {
        /// <summary>
        /// Default placeholder
        /// </summary>
        Unknown,

        /// <summary>
        /// The IP address was statically configured (e.g. the user entered the address manually)
        /// </summary>
        Static,

        /// <summary>
        /// The IP address was configured using dynamic host configuration protocol (DHCP)
        /// </summary>
        Dhcp,

        /// <summary>
        /// The IP address is a link-local address, automatically generated without a DNS server
        /// </summary>
        LinkLocal,

        /// <summary>
        /// The IP address was configured using router advertisement
        /// </summary>
        RouterAdvertisement
    }
}
