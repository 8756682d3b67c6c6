using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Input stream status flags
    /// </summary>
    [Flags]
    public enum DmoInputStatuses
    {
        /// <summary>
        /// No status flags
        /// </summary>
        None = 0,
        /// <summary>
        /// The stream can accept some data
        /// </summary>
        AcceptData = 0x1
    }
}
