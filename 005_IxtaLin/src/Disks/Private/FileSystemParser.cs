/*
 * Maps the file-system attribute of a disk reply to a DiskFileSystem value, matching
 * case-insensitively by upper-casing the text before comparing it with fixed constants.
 */
namespace IxtaLin.Disks.Private
{
    using System.Xml.Linq;
    using Telvonex.Core.Logging;

    internal static class FileSystemParser
    {
        public static DiskFileSystem ParseFileSystem(XAttribute fileSystemAttribute)
        {
            // A missing attribute yields Unknown without logging, whereas an unrecognised value is
            // logged as an error and then also yields Unknown.
            if (fileSystemAttribute == null)
            {
                return DiskFileSystem.Unknown;
            }

            string fileSystem = fileSystemAttribute.Value;
            // Upper-casing with the invariant culture lets "ext4" and "Ext4" both match the EXT4
            // constant.
            switch (fileSystem.ToUpperInvariant())
            {
                case FileSystemStrings.Cifs:
                    return DiskFileSystem.Cifs;

                case FileSystemStrings.Ext4:
                    return DiskFileSystem.Ext4;

                case FileSystemStrings.Illegal:
                    return DiskFileSystem.Illegal;

                case FileSystemStrings.Vfat:
                    return DiskFileSystem.Vfat;

                case FileSystemStrings.Xfs:
                    return DiskFileSystem.Xfs;

                default:
                {
                    Log.Error($"Unknown {nameof(DiskFileSystem)}: {fileSystem}");
                    return DiskFileSystem.Unknown;
                }
            }
        }

        /// <summary>
        /// These constants must stay upper-case, because the switch compares them against
        /// upper-cased input.
        /// </summary>
        private static class FileSystemStrings
        {
            public const string Cifs = "CIFS";
            public const string Ext4 = "EXT4";
            public const string Illegal = "ILLEGAL";
            public const string Vfat = "VFAT";
            public const string Xfs = "XFS";
        }
    }
}
