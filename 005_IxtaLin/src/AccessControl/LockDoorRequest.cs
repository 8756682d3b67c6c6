namespace IxtaLin.AccessControl
{
    /// <summary>
    /// Lock door request.
    /// </summary>
    public class LockDoorRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LockDoorRequest"/> class.
        /// </summary>
        /// <param name="token">The token that uniquely specifies the door.</param>
        public LockDoorRequest(string token)
        {
            // The token is stored without validation and used as the door identifier in the lock
            // call.
            this.Token = token;
        }

        /// <summary>
        /// Gets the token that uniquely specifies the door.
        /// </summary>
        public string Token { get; private set; }
    }
}
