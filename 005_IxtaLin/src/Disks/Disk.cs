/*
 * Immutable snapshot of one storage disk as reported by the device: sizes, cleanup settings,
 * status flags, file system, group and encryption state. The constructor copies each argument to a
 * get-only property, except RequiredFileSystem, which callers may change afterwards. Three derived
 * properties classify the disk from its Id alone.
 */
using Telvonex.Core.Contracts;
using System;
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.Disks
{
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces",
        Justification = "Conflicts with namespace Nvr.Disk but we want it to be under disk.")]
    public class Disk
    {
        private const string SDDiskIdPrefix = "SD_DISK"; //These id's are a bit of a magic, and always has the prefix SD_DISK.
        
        public Disk(string id, string name, long totalSize, long freeSize, 
            int cleanupLevel, int cleanupMaxAge, CleanupPolicy cleanupPolicy, DiskStatus status, bool isDiskFull, 
            bool isDiskLocked, bool isDiskReadOnly, DiskFileSystem fileSystem, string group, 
            RequiredFileSystem requiredFileSystem, bool isEncryptionEnabled, bool isDiskEncrypted)
        {
            // Id must be non-null because IsSDCard, SDCardIdSuffix and IsNetworkShare call methods
            // on it; the other strings may be null.
            Parameter.RequiresNotNull(id, nameof(id));

            Id = id;
            Name = name;
            TotalSize = totalSize;
            FreeSize = freeSize;
            CleanupLevel = cleanupLevel;
            CleanupMaxAge = cleanupMaxAge;
            CleanupPolicy = cleanupPolicy;
            Status = status;
            IsDiskFull = isDiskFull;
            IsDiskLocked = isDiskLocked;
            IsDiskReadOnly = isDiskReadOnly;
            FileSystem = fileSystem;
            Group = group;
            RequiredFileSystem = requiredFileSystem;
            IsEncryptionEnabled = isEncryptionEnabled;
            IsDiskEncrypted = isDiskEncrypted;
        }

        public string Id { get; }
        public string Name { get; }
        public long TotalSize { get; }
        public long FreeSize { get; }
        public int CleanupLevel { get; }
        public int CleanupMaxAge { get; }
        public CleanupPolicy CleanupPolicy { get; }
        public DiskStatus Status { get; }
        public bool IsDiskFull { get; }
        public bool IsDiskLocked { get; }
        public bool IsDiskReadOnly { get; }
        public DiskFileSystem FileSystem { get; }
        public string Group { get; }
        public RequiredFileSystem RequiredFileSystem { get; set; }
        public bool IsEncryptionEnabled { get; }
        public bool IsDiskEncrypted { get; }

        /// <summary>
        /// Case-sensitive prefix test, so an Id starting with sd_disk is not an SD card.
        /// </summary>
        public bool IsSDCard => Id.StartsWith(SDDiskIdPrefix, StringComparison.Ordinal);

        /// <summary>
        /// Removes the prefix wherever it occurs, ignoring case, e.g. SD_DISK2 gives 2; non-SD
        /// disks yield an empty string rather than null.
        /// </summary>
        public string SDCardIdSuffix => IsSDCard ? Id.Replace(SDDiskIdPrefix, string.Empty, StringComparison.OrdinalIgnoreCase) : string.Empty;

        /// <summary>
        /// Matches only the exact, case-sensitive Id NetworkShare.
        /// </summary>
        public bool IsNetworkShare => string.Equals(Id, "NetworkShare", StringComparison.Ordinal);
    }
}
