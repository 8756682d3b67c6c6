namespace IxtaLin.NetworkSettings.Types
{
    /// <summary>
    /// Describes type of device IP address configuration.
    /// </summary>
    public enum IpAddressConfigurationModeType
    {
        /// <summary>
        /// Static IP configuration
        /// </summary>
        Static,
        /// <summary>
        /// Dynamic IP configuration
        /// </summary>
        Dhcp
    }
}
