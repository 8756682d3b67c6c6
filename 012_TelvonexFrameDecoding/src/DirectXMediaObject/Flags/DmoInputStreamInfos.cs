using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Input stream behaviour flags
    /// </summary>
    [Flags]
    public enum DmoInputStreamInfos
    {
        /// <summary>
        /// No behaviour flags
        /// </summary>
        None = 0,
        /// <summary>
        /// Each media object buffer must start from the beginning of a media sample, 
        /// and end at the end of a media sample
        /// </summary>
        WholeSamples = 0x1,
        /// <summary>
        /// Each media object buffer must contain only one sample
        /// </summary>
        SingleSamplePerBuffer = 0x2,
        /// <summary>
        /// All samples are the same size
        /// </summary>
        FixedSampleSize = 0x4,
        /// <summary>
        /// The DMO holds buffers for a while before signaling that the input stream is 
        /// ready to accept more input data
        /// </summary>
        HoldsBuffers = 0x8
    }
}
