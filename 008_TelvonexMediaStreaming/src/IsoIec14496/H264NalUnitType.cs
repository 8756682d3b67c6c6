/*
 * NAL unit type codes, matched against the five-bit nal_unit_type field masked from a NAL header
 * byte.
 */
namespace Telvonex.MediaStreaming.IsoIec14496
{
    internal enum H264NalUnitType
    {
        CodedSliceNonIdrPicture = 1,
        CodedSliceIdrPicture = 5,
        SupplementalEnhancementInformation = 6,
        SequenceParameterSet = 7,
        PictureParameterSet = 8,
        AccessUnitDelimiter = 9,
        StapA = 24,
        FuA = 28
    }
}
