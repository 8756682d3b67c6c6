namespace IxtaLin.Nvr.Storage
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// A listed Nvr network share.
    /// </summary>
    public class NvrListedNetworkShare
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NvrListedNetworkShare"/> class.
        /// </summary>
        /// <param name="path">NAS server path where data will be stored.</param>
        /// <param name="mac">The mac address.</param>
        /// <param name="userName">User name of the NAS account that will store the data.</param>
        /// <param name="description">Description of the NAS server.</param>
        /// <param name="quotaSizeMB">Size limit for storage in megabyte. Value 0 indicates that all available space will be used.</param>
        /// <param name="usedSizeMB">The used size in mb.</param>
        public NvrListedNetworkShare(string path, string mac, string userName, string description, uint quotaSizeMB, uint usedSizeMB)
        {
            // Path, MAC and user name must be non-null but may be empty. Description may be null.
            Parameter.RequiresNotNull(path, nameof(path));
            Parameter.RequiresNotNull(mac, nameof(mac));
            Parameter.RequiresNotNull(userName, nameof(userName));
            this.Path = path;
            this.Mac = mac;
            this.UserName = userName;
            this.Description = description;
            // A quota of 0 means no limit, so all available space is used. Used size is not
            // checked against quota.
            this.QuotaSizeMB = quotaSizeMB;
            this.UsedSizeMB = usedSizeMB;
        }

        /// <summary>Gets Nas server path where data will be stored.</summary>
        public string Path { get; }

        /// <summary>Gets the mac.</summary>
        public string Mac { get; }

        /// <summary>Gets user name of the NAS account that will store the data.</summary>
        public string UserName { get; }

        /// <summary>Gets description of the NAS server.</summary>
        public string Description { get; }

        /// <summary>Gets size limit for storage in megabyte. Value 0 indicates that all available space will be used.</summary>
        public uint QuotaSizeMB { get; }

        /// <summary>Gets the used size in mb.</summary>
        public uint UsedSizeMB { get; }
    }
}
