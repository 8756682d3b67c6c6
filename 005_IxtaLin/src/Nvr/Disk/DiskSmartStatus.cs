namespace IxtaLin.Nvr.Disk
{
    /// <summary>
    /// Represents information about the SMART status of the disk.
    /// </summary>
    /// <remarks>Creates a new instance of <see cref="DiskSmartStatus"/>.</remarks>
    /// <param name="smartDiskStatus"><c>C# true</c> if the SMART status is healthy.</param>
    /// <param name="diskTemperature">The current disk temperature in *C.</param>
    public class DiskSmartStatus(bool smartDiskStatus, int diskTemperature)
    {
        /// <summary>
        /// Gets a value indicating whether the SMART status of the disk is healthy.
        /// </summary>
        /// <value>
        /// <c>C# true</c> if the SMART status is healthy.; otherwise <c>C# false</c>.
        /// </value>
        public bool SmartDiskStatus { get; } = smartDiskStatus;

        /// <summary>
        /// Gets the current disk temperature in *C.
        /// </summary>
        public int DiskTemperature { get; } = diskTemperature;
    }
}
