namespace IxtaLin.AccessControl
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Gets access point detailed information.
    /// </summary>
    public class AccessControlPoint
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessControlPoint"/> class.
        /// </summary>
        /// <param name="name">The display name of the access point.</param>
        /// <param name="accessPointToken">The token that uniquely specifies the access point.</param>
        /// <param name="deviceUuid">Unique identifier of the device.</param>
        /// <param name="doorToken">The door that this access point has been assigned to.May be empty i.e. not assigned to any door.</param>
        /// <param name="direction">The flow direction.</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Uuid", Justification = "Is spelled correctly")]
        public AccessControlPoint(string name, string accessPointToken, string deviceUuid, string doorToken, AccessControlPointDirection direction)
        {
            // None of the values is validated; null or empty strings are kept as they are.
            this.Name = name;
            this.AccessPointToken = accessPointToken;
            this.DeviceUuid = deviceUuid;
            // An empty door token means the access point is not assigned to any door.
            this.DoorToken = doorToken;
            // The direction is stored as given; an undefined enum value is not rejected.
            this.Direction = direction;
        }

        /// <summary>
        /// Gets a name of the access point.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets a token that uniquely specifies the access point.
        /// </summary>
        public string AccessPointToken { get; private set; }

        /// <summary>
        /// Gets a unique identifier of the device.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Uuid", Justification = "Is spelled correctly")]
        public string DeviceUuid { get; private set; }

        /// <summary>
        /// Gets a door that this access point has been assigned to. May be empty i.e. not assigned to any door.
        /// </summary>
        public string DoorToken { get; private set; }

        /// <summary>
        /// Gets the flow direction.
        /// </summary>
        public AccessControlPointDirection Direction { get; private set; }
    }
}
