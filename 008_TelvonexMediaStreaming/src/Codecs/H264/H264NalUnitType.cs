namespace Telvonex.MediaStreaming.Codecs.H264;

/// <summary>
/// Table 7-1 - NAL unit type codes, syntax element categories, and NAL unit type classes
/// </summary>
public enum H264NalUnitType
{
    None = 0,
    CodedSliceNonIdrPicture = 1,
    CodedSliceIdrPicture = 5,
    SupplementalEnhancementInformation = 6,
    SequenceParameterSet = 7,
    PictureParameterSet = 8,
    AccessUnitDelimiter = 9,
    /// <summary>
    /// StapA and FuA are RTP packetization types, outside Table 7-1.
    /// </summary>
    StapA = 24,
    FuA = 28,

    // Names other callers use for the same types.
    SEQUENCE_PARAMETER_SET = SequenceParameterSet,
    PICTURE_PARAMETER_SET = PictureParameterSet
}
