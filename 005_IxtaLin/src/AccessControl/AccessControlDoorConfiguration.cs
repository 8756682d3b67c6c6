namespace IxtaLin.AccessControl
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Access control door configuration
    /// </summary>
    public class AccessControlDoorConfiguration
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessControlDoorConfiguration"/> class.
        /// </summary>
        /// <param name="token">The token that uniquely specifies the door.</param>
        /// <param name="deviceUuid">Unique identifier of the device.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Uuid", Justification = "Is spelled correctly")]
        public AccessControlDoorConfiguration(string token, string deviceUuid)
        {
            // The token and device identifier are stored unchecked; null passes through.
            this.Token = token;
            // This pairs the door token with the device that hosts that door.
            this.DeviceUuid = deviceUuid;
        }

        /// <summary>
        /// Gets the token that uniquely specifies the door.
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// Gets the unique identifier of the device.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Uuid", Justification = "Is spelled correctly")]
        public string DeviceUuid { get; private set; }
    }
}
