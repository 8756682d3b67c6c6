namespace IxtaLin.NetworkSettings.Responses.Types
{
    /// <summary>
    /// Represents the various types of IP address configuration mode
    /// </summary>
    public enum IpAddressConfigurationModeType
    {
        /// <summary>
        /// No IP address configuration
        /// </summary>
        None,

        /// <summary>
        /// The IP address was statically configured (e.g. the user entered the address manually)
        /// </summary>
        Static,

        /// <summary>
        /// The IP address was configured using dynamic host configuration protocol (DHCP)
        /// </summary>
        Dhcp
    }
}
