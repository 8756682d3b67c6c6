namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
    /// <summary>
    /// Tag identifying which H.264 NAL unit type the NAL starts with.
    /// </summary>
    internal enum H264NalUnitType
    {
        CodedSliceNonIdrPicture = 1,

        /// <summary>
        /// IDR slices start a keyframe that decodes without earlier pictures.
        /// </summary>
        CodedSliceIdrPicture = 5,

        SupplementalEnhancementInformation = 6,

        SequenceParameterSet = 7,

        PictureParameterSet = 8,

        AccessUnitDelimiter = 9,

        /// <summary>
        /// Type 28 marks one NAL split across several RTP packets, which must be reassembled before
        /// use.
        /// </summary>
        FuA = 28,
    }
}
