namespace IxtaLin.AccessControl
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Access control peer.
    /// </summary>
    public class AccessControlPeer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessControlPeer"/> class.
        /// </summary>
        /// <param name="deviceUuid">Unique identifier of the device.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Uuid", Justification = "Is spelled correctly")]
        public AccessControlPeer(string deviceUuid)
        {
            // The value is stored as given, with no null or format check.
            this.DeviceUuid = deviceUuid;
        }

        /// <summary>
        /// Gets the unique identifier of the device.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Uuid", Justification = "Is spelled correctly")]
        public string DeviceUuid { get; private set; }
    }
}
