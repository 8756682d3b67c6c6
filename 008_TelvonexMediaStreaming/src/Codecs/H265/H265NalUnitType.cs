namespace Telvonex.MediaStreaming.Codecs.H265;

/// <summary>
/// Table 7-1 - NAL unit type codes, syntax element categories, and NAL unit type classes
/// </summary>
public enum H265NalUnitType
{
    CodedSliceNonStsaTrailingPicture0 = 0,
    CodedSliceNonStsaTrailingPicture1 = 1,
    CodedSliceIdrPicture19 = 19,
    CodedSliceIdrPicture20 = 20,
    VideoParameterSet = 32,
    SequenceParameterSet = 33,
    PictureParameterSet = 34,
    AccessUnitDelimiter = 35,
    PrefixSupplementalEnhancementInformation = 39,
    SuffixSupplementalEnhancementInformation = 40,
    /// <summary>
    /// Fu (49) is an RTP fragmentation unit type, outside Table 7-1 proper.
    /// </summary>
    Fu = 49,

    // Names other callers use for the same types.
    CodedSliceSegmentTrailingPictureNonTargetSubLayerNonReferenceSegment = CodedSliceNonStsaTrailingPicture0,
    CodedSliceSegmentTrailingPictureTargetSubLayerReferenceSegment = CodedSliceNonStsaTrailingPicture1,
    IdrWithRadlPicture = CodedSliceIdrPicture19,
    IdrWithoutLeadingPicture = CodedSliceIdrPicture20,
    VPS = VideoParameterSet,
    SPS = SequenceParameterSet,
    PPS = PictureParameterSet,
    SupplementalEnhancementInformationPrefix = PrefixSupplementalEnhancementInformation,
    SupplementalEnhancementInformationSuffix = SuffixSupplementalEnhancementInformation
}
