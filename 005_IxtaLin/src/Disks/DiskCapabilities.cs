/*
 * Immutable result of a capabilities query for one disk: whether the required-file-system setting
 * and encryption are supported, plus per-file-system support.
 */
using System.Collections.Generic;

namespace IxtaLin.Disks
{
    public class DiskCapabilities
    {
        public DiskCapabilities(
            bool isRequiredFileSystemSupported,
            bool isEncryptionSupported,
            IReadOnlyList<FileSystemCapabilities> fileSystemCapabilities)
        {
            IsRequiredFileSystemSupported = isRequiredFileSystemSupported;
            IsEncryptionSupported = isEncryptionSupported;
            FileSystemCapabilities = fileSystemCapabilities;
        }

        public bool IsRequiredFileSystemSupported { get; }

        public bool IsEncryptionSupported { get; }

        /// <summary>
        /// Holds the list as given; DiskCapabilitiesParser passes a materialized list with one
        /// entry per FileSystem element.
        /// </summary>
        public IReadOnlyList<FileSystemCapabilities> FileSystemCapabilities { get; }
    }
}
