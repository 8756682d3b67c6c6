namespace IxtaLin.Recordings
{
    /// <summary>
    /// Represents a local storage disk of a device.
    /// Corresponds to the StorageDisk object in the Media Services API.
    /// </summary>
    public class LocalStorageDisk
    {
        /// <summary>
        /// The disk Id which is unique. Use the branenor CGI telvonex-cgi/disks/list.cgi to
        /// obtain a list of available storage disks.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Total size of the disk. Expressed in kilobytes.
        /// </summary>
        public long TotalSize { get; set; }

        /// <summary>
        /// Free size of the disk. Expressed in kilobytes.
        /// </summary>
        public long FreeSize { get; set; }

        /// <summary>
        /// Connection status of the disk.
        /// </summary>
        public LocalDiskConnectionStatus Status { get; set; }

        /// <summary>
        /// True assigned if disk is full.
        /// </summary>
        public bool IsDiskFull { get; set; }

        /// <summary>
        /// True if the disk is locked, else false.
        /// </summary>
        public bool IsLocked { get; set; }

        /// <summary>
        /// The volume group of this disk, e.g. RAID1.
        /// </summary>
        public string Group { get; set; }
    }
}
