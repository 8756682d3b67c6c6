namespace IxtaLin.Nvr.Disk
{
    /// <summary>
    /// Represents information about a specific disk.
    /// </summary>
    /// <remarks>Creates a new instance of <see cref="DiskInformation"/>.</remarks>
    /// <param name="model">The disk model.</param>
    /// <param name="serial">The disk serial number.</param>
    /// <param name="position">The position of the disk:{external, internal}.</param>
    /// <param name="totalCapacity">Total capacity of the disk. </param>
    /// <param name="usedCapacity">The capacity used by the server. </param>
    /// <param name="fileSystem">The file system in use on the disk: {ext3,ext4}.</param>
    public class DiskInformation(string model, string serial, DiskPosition position, uint totalCapacity, uint usedCapacity, string fileSystem)
    {
        /// <summary>
        /// Gets the disk model.
        /// </summary>
        public string Model { get; } = model;

        /// <summary>
        /// Gets the serial number of the disk.
        /// </summary>
        public string Serial { get; } = serial;

        /// <summary>
        /// Gets the disk position.
        /// </summary>
        public DiskPosition Position { get; } = position;

        /// <summary>
        /// Gets the total disk capacity.
        /// </summary>
        public uint TotalCapacity { get; } = totalCapacity;

        /// <summary>
        /// Gets the capacity used by the server.
        /// </summary>
        public uint UsedCapacity { get; } = usedCapacity;

        /// <summary>
        /// Gets the filesystem in use on the disk.
        /// </summary>
        public string FileSystem { get; } = fileSystem;
    }
}
