namespace IxtaLin.Disks.Private
{
    /// <summary>
    /// Branenor API for local storage disk services.
    /// </summary>
    internal static class BranenorStorageApi
    {
        /// <summary>
        /// Telvonex Device API list disks path.
        /// </summary>
        internal const string ListDisksCgiPath = @"telvonex-cgi/disks/list.cgi";

        /// <summary>
        /// Telvonex Device API mount and unmount disks path.
        /// </summary>
        internal const string MountUnmountDiskCgiPath = @"telvonex-cgi/disks/mount.cgi";

        /// <summary>
        /// Telvonex Device API format disks path.
        /// </summary>
        internal const string FormatDiskCgiPath = @"telvonex-cgi/disks/format.cgi";

        /// <summary>
        /// Telvonex Device API to get job progrtess.
        /// </summary>
        internal const string GetJobProgressCgiPath = @"telvonex-cgi/disks/job.cgi";

        /// <summary>
        /// Telvonex Device API get capabilities.
        /// </summary>
        internal const string GetCapabilitiesCgiPath = @"telvonex-cgi/disks/getcapabilities.cgi";

        /// <summary>
        /// Telvonex Device API to set required filesystem.
        /// </summary>
        internal const string SetRequiredFilesystemCgiPath = @"telvonex-cgi/disks/properties/setrequiredfs.cgi";

        /// <summary>
        /// Telvonex Device API to enable disk encryption. (Telvonex Edge Encrption)
        /// </summary>
        internal const string EnableDiskEncryptionCgiPath = @"telvonex-cgi/disks/properties/enablediskencryption.cgi";

        /// <summary>
        /// Telvonex Device API to disable disk encryption. (Telvonex Edge Encrption)
        /// </summary>
        internal const string DisableDiskEncryptionCgiPath = @"telvonex-cgi/disks/properties/disablediskencryption.cgi";

        /// <summary>
        /// Telvonex Device API to change encryption passphrase. (Telvonex Edge Encrption)
        /// </summary>
        internal const string ChangeDiskPassphraseCgiPath = @"telvonex-cgi/disks/properties/changediskpassphrase.cgi";

        /// <summary>
        /// Telvonex Device API to change Max Age
        /// </summary>
        internal const string UpdateCleanupMaxAgeCgiPath = @"telvonex-cgi/disks/properties/setcleanupmaxage.cgi";

        /// <summary>
        /// Telvonex Device API to get health status.
        /// </summary>
        internal const string GetHealthCgiPath = @"telvonex-cgi/disks/gethealth.cgi";

        /// <summary>
        /// Query parameter names and values shared by the disk CGI requests; the device matches
        /// these texts exactly, so they must not be renamed or recased.
        /// </summary>
        internal const string SchemaVersion = "schemaversion";
        internal const string DiskIdParameter =  "diskid";
        internal const string JobIdParameter = "jobid";
        internal const string FilesystemParameter = "filesystem";
        internal const string ActionParameter = "action";
        internal const string PassphraseParameter = "passphrase";
        internal const string OldPassphraseParameter = "oldpassphrase";
        internal const string NewPassphraseParameter = "newpassphrase";
        /// <summary>
        /// Disk id value meaning every disk rather than one.
        /// </summary>
        internal const string AllDisks = "all";
        /// <summary>
        /// Action values; mount and unmount both go to mount.cgi and are told apart only by this
        /// value.
        /// </summary>
        internal const string MountDisk = "mount";
        internal const string UnmountDisk = "unmount";
        internal const string FormatDisk = "format";
        /// <summary>
        /// Lower-case file system values for requests, unlike the upper-case names in
        /// DiskFileSystemStrings. Ext4, vfat and xfs match the StringValue texts on DiskFileSystem;
        /// Cifs has an empty StringValue there.
        /// </summary>
        internal const string Cifs = "cifs";
        internal const string Ext4 = "ext4";
        internal const string Vfat = "vfat";
        internal const string Xfs = "xfs";
        /// <summary>
        /// Request value for a required file system of None.
        /// </summary>
        internal const string None = "none";
        /// <summary>
        /// Parameter for the cleanup maximum age in days; IDiskClient exposes its allowed minimum
        /// and maximum.
        /// </summary>
        internal const string CleanupMaxAge = "maxage";
    }
}
