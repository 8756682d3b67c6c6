namespace IxtaLin.NetworkSettings.Private.TestWlanStationSettings
{
    /// <summary>
    /// Represents the various types of error code returned by the WLAN test station settings APIs
    /// </summary>
    /// <remarks>
    /// See the official API documentation for further information
    /// </remarks>
    internal enum TestWlanStationSettingsErrorCode
    {
        /// <summary>
        /// There is no WLAN network adapter available in the device
        /// </summary>
        NoDeviceFound = 5000,

        /// <summary>
        /// The WLAN network interface device supplied is not the only available WLAN network interface
        /// </summary>
        InvalidDeviceSupplied = 5001
    }
}
