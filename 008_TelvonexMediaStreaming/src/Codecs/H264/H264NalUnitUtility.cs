using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Codecs.H264;

/// <summary>
/// Utility functions for H264 NAL units.
/// </summary>
/// <remarks>
/// Based on: https://en.wikipedia.org/wiki/Network_Abstraction_Layer#Syntax
/// Based on: https://tools.ietf.org/html/rfc6184#section-1.3.
/// </remarks>
public static class H264NalUnitUtility
{
    /// <summary>
    /// Get the NAL unit type from a NAL unit header.
    /// </summary>
    /// <remarks>
    /// The structure of the header is: forbidden_zero_bit (1 bit) + nal_ref_idc (2 bits) + nal_unit_type (5 bits).
    /// </remarks>
    public static H264NalUnitType GetNalUnitTypeFromNalUnitHeader(byte nalUnitHeader)
    {
        // Takes the 5 bits starting at bit 3, i.e. nal_unit_type from the header layout described
        // above.
        return (H264NalUnitType)BitManipulator.GetBits(nalUnitHeader, 3, 5);
    }

    /// <summary>
    /// Get the H264 frame data as prefixed NAL units from <paramref name="frameData"/>, removing NAL units not containing video data.
    /// </summary>
    public static DataSpan GetH264VideoSampleData(
        DataSpan frameData,
        NalUnitPrefixFormat nalUnitPrefixFormat,
        NalUnitPrefixFormat targetNalUnitPrefixFormat)
    {
        DataSpan[] h264Frames;
        if (nalUnitPrefixFormat is NalUnitPrefixFormat.FourBytePrefix
            or NalUnitPrefixFormat.LengthPrefix
            or NalUnitPrefixFormat.TwoBytePrefix
            or NalUnitPrefixFormat.ThreeBytePrefix
            or NalUnitPrefixFormat.OneBytePrefix)
        {
            // Keeps only slice and SEI units; parameter sets and other NAL types are dropped from
            // samples.
            h264Frames = NalUnitPrefixService.GetNalUnits(frameData, nalUnitPrefixFormat).Where(u => IsH264VideoOrSeiNalUnit(u[0])).ToArray();
        }
        else
        {
            throw new GeneralMediaException($"Unsupported prefix format: {nalUnitPrefixFormat}");
        }

        // A frame with no slice or SEI units is treated as an error rather than passed on empty.
        if (h264Frames.IsEmpty())
        {
            throw new GeneralMediaException("Unable to get any H264 video NAL units.");
        }

        return NalUnitPrefixService.ToPrefixedData(h264Frames, targetNalUnitPrefixFormat);
    }

    private static bool IsH264VideoOrSeiNalUnit(byte nalUnitHeader)
    {
        var nalUnitType = (H264NalUnitType)BitManipulator.GetBits(nalUnitHeader, 3, 5);
        if (nalUnitType == H264NalUnitType.CodedSliceNonIdrPicture || nalUnitType is H264NalUnitType.CodedSliceIdrPicture or H264NalUnitType.SupplementalEnhancementInformation)
        {
            return true;
        }

        return false;
    }

    private static bool IsDataMatchingPattern(DataSpan data, uint startIndex, IReadOnlyList<byte> pattern)
    {
        for (uint i = 0; i < pattern.Count; i++)
        {
            if (data[startIndex + i] != pattern[(int)i])
            {
                return false;
            }
        }

        return true;
    }

    private static uint? TryGetNalUnitPrefixPosition(DataSpan sequenceHeaderData, uint startPosition, IReadOnlyList<byte> nalUnitPrefix)
    {
        // The loop stops once fewer bytes remain than the prefix length, so matching never reads
        // past the end.
        for (var i = startPosition; sequenceHeaderData.Length - i >= nalUnitPrefix.Count; i++)
        {
            if (IsDataMatchingPattern(sequenceHeaderData, i, nalUnitPrefix))
            {
                return i;
            }
        }

        return null;
    }
}
