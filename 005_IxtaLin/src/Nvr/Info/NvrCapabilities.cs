namespace IxtaLin.Nvr.Info
{
    /// <summary>
    /// Defines capabilities of the NVR device.
    /// </summary>
    public class NvrCapabilities
    {
        /// <summary>
        /// Initialize a new instance of <see cref="NvrCapabilities"/>
        /// </summary>
        public NvrCapabilities(int maxDevices, int storageCapacityInMB)
        {
            // Both values are stored as given, with no range check, so a zero or negative count
            // from the device reaches callers unchanged.
            MaxDevices = maxDevices;
            StorageCapacityInMB = storageCapacityInMB;
        }

        /// <summary>
        /// Maximum number of simultenous camera connections to this NVR.
        /// </summary>
        public int MaxDevices { get; }

        /// <summary>
        /// Maximum storage capacity available for recorded media.
        /// </summary>
        public int StorageCapacityInMB { get; }
    }
}
