namespace IxtaLin.Disks
{
    /// <summary>
    /// Error codes for health check errors.
    /// </summary>
    public static class DiskHealthError
    {
        /// <summary>
        /// Feature is not supported for the provided disk.
        /// E.g. attempts to change the encryption passphrase of a disk which is not encrypted will result this error code.
        /// </summary>
        public const int FeatureNotSupportedForDisk = -1;

        /// <summary>
        /// An unspecified error has occurred.
        /// E.g. the feature isn't supported by the server itself.
        /// </summary>
        public const int Error = -2;

        /// <summary>
        /// It's not possible to find a disk with the specified id.
        /// E.g. if devices supports external slots and no disk is connected.
        /// </summary>
        public const int DiskNotPresent = -3;
    }
}
