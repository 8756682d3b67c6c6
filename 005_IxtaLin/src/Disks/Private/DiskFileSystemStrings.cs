namespace IxtaLin.Disks.Private
{
    /// <summary>
    /// String definitions for disks file systems.
    /// </summary>
    internal static class DiskFileSystemStrings
    {
        /// <summary>
        /// Upper-case file system names, distinct from the lower-case values in BranenorStorageApi and
        /// the StringValue attributes on DiskFileSystem.
        /// </summary>
        internal const string Cifs = "CIFS";
        internal const string Ext4 = "EXT4";
        internal const string Vfat = "VFAT";
        internal const string Illegal = "ILLEGAL";
        internal const string Xfs = "XFS";
    }
}
