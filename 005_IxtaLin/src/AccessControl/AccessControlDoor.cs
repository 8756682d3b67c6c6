namespace IxtaLin.AccessControl
{
    /// <summary>
    /// Door control detailed description.
    /// </summary>
    public class AccessControlDoor
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessControlDoor"/> class.
        /// </summary>
        /// <param name="name">The name of the door.</param>
        /// <param name="token">The token that uniquely specifies the door.</param>
        public AccessControlDoor(string name, string token)
        {
            // The name and token are stored as given, with no null or empty check.
            this.Name = name;
            // The token, not the name, identifies the door in lock, unlock and access requests.
            this.Token = token;
        }

        /// <summary>
        /// Gets the name of the door.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the token that uniquely specifies the door.
        /// </summary>
        public string Token { get; private set; }
    }
}
