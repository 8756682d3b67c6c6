namespace Telvonex.FrameDecoding
{
    /// <summary>
    /// The different color depth and pixel format options to which a frame can be decoded.
    /// </summary>
    /// <remarks>
    /// Go to <see href="https://ffmpeg.org/doxygen/trunk/pixfmt_8h_source.html#l00068"/>
    /// </remarks>
    public enum FrameDecoderOutput
    {
        /// <summary>
        /// Rbg in 32bits (i.e, <see cref="Telvonex.MediaStreaming.ffmpeg.AutoGen.AVPixelFormat.AV_PIX_FMT_RGB0"/>)
        /// </summary>
        Rgb32,

        /// <summary>
        /// Rbg in 24bits (i.e <see cref="Telvonex.MediaStreaming.ffmpeg.AutoGen.AVPixelFormat.AV_PIX_FMT_RGB24"/>)
        /// </summary>
        Rgb24
    }
}
