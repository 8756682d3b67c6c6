namespace IxtaLin.Nvr.Dns
{
    /// <summary>
    /// Contains information about the current DNS configuration.
    /// </summary>
    /// <remarks>Creates a new instance of <see cref="SetDnsConfiguration"/>.</remarks>
    /// <param name="hostName">
    /// Contains the configured dynamic DNS host name or empty.</param>
    /// <param name="firstServerAddress">
    /// Contains the IP address of the configured first DNS server or empty.</param>
    /// <param name="secondServerAddress">
    /// Contains the IP address of the configured second DNS server or empty.</param>
    public class SetDnsConfiguration(string? hostName = null, string? firstServerAddress = null, string? secondServerAddress = null)
    {
        /// <summary>
        /// Contains the configured dynamic DNS host name or empty.
        /// </summary>
        public string? HostName { get; } = hostName;

        /// <summary>
        /// Contains the IP address of the configured first DNS server or empty.
        /// </summary>
        public string? FirstServerAddress { get; } = firstServerAddress;

        /// <summary>
        /// Contains the IP address of the configured second DNS server or empty.
        /// </summary>
        public string? SecondServerAddress { get; } = secondServerAddress;
    }
}
