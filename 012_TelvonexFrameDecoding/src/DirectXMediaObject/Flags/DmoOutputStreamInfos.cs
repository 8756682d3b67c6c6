using System;

namespace Telvonex.FrameDecoding.DirectXMediaObject.Flags
{
    /// <summary>
    /// Output stream behaviour flags
    /// </summary>
    [Flags]
    public enum DmoOutputStreamInfos
    {
        /// <summary>
        /// No behaviour flags
        /// </summary>
        None = 0,
        /// <summary>
        /// Each buffer contains one or more whole samples
        /// </summary>
        WholeSamples = 0x1,
        /// <summary>
        /// Each buffer contains one and only one sample
        /// </summary>
        SingleSamplePerBuffer = 0x2,
        /// <summary>
        /// All samples are the same size
        /// </summary>
        FixedSampleSize = 0x4,
        /// <summary>
        /// The output stream can be discarded
        /// </summary>
        Discardable = 0x8,
        /// <summary>
        /// The output stream is optional
        /// </summary>
        Optional = 0x10
    }
}
