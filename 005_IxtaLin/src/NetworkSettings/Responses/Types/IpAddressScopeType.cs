namespace IxtaLin.NetworkSettings.Responses.Types
{
    /// <summary>
    /// Defines the various scope types an IP address may have
    /// </summary>
    public enum IpAddressScopeType
    {
        /// <summary>
        /// No scoped (can not communicate)
        /// </summary>
        Nowhere = 0,

        /// <summary>
        /// Host scoped. May be multicast
        /// </summary>
        Host = 1,

        /// <summary>
        /// Link-scoped, may be multicast (e.g. a Link-Local address starting with a 169.254 prefix)
        /// </summary>
        Link = 2,

        /// <summary>
        /// Site scoped, may be multicast
        /// </summary>
        Site = 3,

        /// <summary>
        /// Global scoped, may be multicast
        /// </summary>
        Global = 4
    }
}
