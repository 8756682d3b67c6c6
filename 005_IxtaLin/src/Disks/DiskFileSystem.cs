using IxtaLin.Http.Cgi.StringEnum;
using System.Reflection;

namespace IxtaLin.Disks
{
    /// <summary>
    /// List of file system types.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public enum DiskFileSystem
    {
        /// <summary>
        /// Current Filesystem i salso unknown.
        /// </summary>
        [StringValue("")]
        Unknown = 0,

        /// <summary>
        /// A Common Internet File System (CIFS), or Windows network filesystem.
        /// </summary>
        [StringValue("")]
        Cifs = 1,

        /// <summary>
        /// Machine is running linux operating system.
        /// </summary>
        [StringValue("ext4")]
        Ext4 = 2,

        /// <summary>
        /// Windows filesystem (file allocation table)
        /// </summary>
        [StringValue("vfat")]
        Vfat = 3,

        /// <summary>
        /// The disks have illegal file system. Disk needs to be formatted before it can be used.
        /// </summary>
        [StringValue("")]
        Illegal = 4,

        /// <summary>
        /// The partition is formatted with XFS file system.
        /// </summary>
        [StringValue("xfs")]
        Xfs = 5,

        [StringValue("")]
        None = 6
    }
}
