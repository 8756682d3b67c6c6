using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Processing behaviour flags
    /// </summary>
    [Flags]
    public enum DmoProcessOutputs
    {
        /// <summary>
        /// No behaviour flags
        /// </summary>
        None = 0,
        /// <summary>
        /// Do now allocate new buffers for the output stream. 
        /// If there is no free buffer, buffer is discarded
        /// </summary>
        DiscardWhenNoBuffer = 0x1,
        Discard = DiscardWhenNoBuffer
    }
}
