using System.Reflection;

namespace IxtaLin.Disks
{
    /// <summary>
    /// List of Required file system types.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum RequiredFileSystem
    {
        /// <summary>
        /// Device reports the following Unknown required file system types if no valid data was returned for the filesystem description.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Machine is not required a specific filesystem.
        /// </summary>
        None = 1,

        /// <summary>
        /// Linux extended filesystem (ext4).
        /// </summary>
        Ext4 = 2,

        /// <summary>
        /// Windows Filesystem (file allocation table)
        /// </summary>
        Vfat = 3
    }
}
