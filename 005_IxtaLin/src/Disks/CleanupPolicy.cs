using IxtaLin.Http.Cgi.StringEnum;

namespace IxtaLin.Disks
{
    /// <summary>
    /// Defines what happen when the disk is full.
    /// </summary>
    public enum CleanupPolicy
    {
        /// <summary>
        /// The current cleanup policy is unknown.
        /// </summary>
        [StringValue("")]
        Unknown = 0,

        /// <summary>
        /// Nothing happens when the disk is full.
        /// Recording system will automatically store video on another location (e.g. local built-in SD Card).
        /// </summary>
        [StringValue("none")]
        None = 1,

        /// <summary>
        /// Oldest recording files will be deleted when the disk is full. 
        /// Ensures that a storage device does not run out of capacity.
        /// </summary>
        [StringValue("fifo")]
        Fifo = 2
    }
}
