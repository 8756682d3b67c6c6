namespace IxtaLin.AccessControl
{
    /// <summary>
    /// Unlock door request.
    /// </summary>
    public class UnlockDoorRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnlockDoorRequest"/> class.
        /// </summary>
        /// <param name="token">The token that uniquely specifies the door.</param>
        public UnlockDoorRequest(string token)
        {
            // The token is stored without validation and used as the door identifier in the unlock
            // call.
            this.Token = token;
        }

        /// <summary>
        /// Gets the token that uniquely specifies the door.
        /// </summary>
        public string Token { get; private set; }
    }
}
