namespace IxtaLin.Disks
{
    /// <summary>
    /// Represents a combination of <see cref="DiskFileSystem"/> and if <see cref="RequiredFileSystem"/>
    /// is supported for that file system.
    /// </summary>
    public class FileSystemCapabilities
    {
        /// <summary>
        /// One supported file system and whether a required file system can be set for it.
        /// </summary>
        public FileSystemCapabilities(DiskFileSystem fileSystem, bool requiredFileSystemSupported)
        {
            FileSystem = fileSystem;
            RequiredFileSystemSupported = requiredFileSystemSupported;
        }

        public DiskFileSystem FileSystem { get; private set; }

        public bool RequiredFileSystemSupported { get; private set; }
    }
}
