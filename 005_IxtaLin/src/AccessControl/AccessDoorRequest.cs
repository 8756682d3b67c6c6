namespace IxtaLin.AccessControl
{
    /// <summary>
    /// Access door request.
    /// </summary>
    public class AccessDoorRequest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessDoorRequest"/> class.
        /// </summary>
        /// <param name="token">The token that uniquely specifies the door.</param>
        public AccessDoorRequest(string token)
        {
            // The token is not checked here. A null token reaches the device call unchanged.
            this.Token = token;
        }

        /// <summary>
        /// Gets the token that uniquely specifies the door.
        /// </summary>
        public string Token { get; private set; }
    }
}
