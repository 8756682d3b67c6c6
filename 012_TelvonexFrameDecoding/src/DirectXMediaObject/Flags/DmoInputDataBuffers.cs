using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Input buffer behaviour flags
    /// </summary>
    [Flags]
    public enum DmoInputDataBuffers
    {
        /// <summary>
        /// No behaviour flags
        /// </summary>
        None = 0,
        /// <summary>
        /// The buffer contains the first byte
        /// </summary>
        SyncPoint = 0x1,
        /// <summary>
        /// The timestamp member is valid
        /// </summary>
        Time = 0x2,
        /// <summary>
        /// The timelength member is valid
        /// </summary>
        TimeLength = 0x4
    }
}
