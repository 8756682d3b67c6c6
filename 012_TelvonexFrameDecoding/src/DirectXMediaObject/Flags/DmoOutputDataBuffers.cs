using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Output buffer behaviour flags
    /// </summary>
    [Flags]
    public enum DmoOutputDataBuffers
    {
        /// <summary>
        /// No behaviour flag
        /// </summary>
        None = 0,
        /// <summary>
        /// The buffer contains the first frame of a group of frames
        /// </summary>
        SyncPoint = 0x1,
        /// <summary>
        /// The timestamp member of the buffer is valid
        /// </summary>
        Time = 0x2,
        /// <summary>
        /// The timelength member of the buffer is valid
        /// </summary>
        TimeLength = 0x4,
        /// <summary>
        /// The DMO has more data available
        /// </summary>
        InComplete = 0x1000000
    }
}
