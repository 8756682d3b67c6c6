namespace IxtaLin
{
    /// <summary>
    /// Security configuration.
    /// </summary>
    public static class SecurityConfiguration
    {
        /// <summary>
        /// Indicating if digest authentication is required.
        /// This is <term><see langword="false" /></term> by default, causing the library to first
        /// assume that the device needs basic authentication and retry with digest authentication only
        /// when it receives a 401 Unauthorized response.
        /// </summary>
        public static bool RequireDigestAuthentication { get; set; } = false;
    }
}
