namespace IxtaLin.NetworkSettings.Parameters
{
    /// <summary class="internal">
    /// Represents the Wlan station settings parameters.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Wlan", Justification = "Spelling is correct.")]
    public class TestWlanStationSettingsParameters
    {
        /// <summary>
        /// Both values are stored exactly as given, with no check. A null timeout is still
        /// serialized, because the timeout property does not ignore default values.
        /// </summary>
        public TestWlanStationSettingsParameters(
            string deviceName,
            int? timeout)
        {
            // A name other than eth0 selects a bridge device, and bridge devices are not
            // supported.
            DeviceName = deviceName;
            Timeout = timeout;
        }

        /// <summary>
        /// Gets the name of the device that should receive the network settings.
        /// This is for debug only. Choices other than the literal eth0 means that the device is an Telvonex bridge device.
        /// Bridge devices are not supported.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "deviceName")]
        public string DeviceName { get; }

        /// <summary>
        /// Gets the timeout in seconds before setting is reverted if device has no network connection.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName = "timeout")]
        public int? Timeout { get; }
    }
}
