/*
 * Builds an H264Configuration from H.264 parameter sets by bit-reading the first sequence
 * parameter set. Sets are sorted by the nal_unit_type in their first byte. At least one SPS and
 * one PPS are required, and all of them are kept in the resulting configuration data. SPS fields
 * are read strictly in bitstream order, so each helper must consume exactly its syntax elements,
 * including the scaling lists, or every later field shifts. The parse yields profile, level,
 * chroma format, bit depths, reference frame count, cropped resolution, pixel and display aspect
 * ratio, and color description.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.H26x;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.H264;

/// <summary>
/// Service that parses H264 configuration.
/// </summary>
internal static class H264ConfigurationService
{
    /// <summary>
    /// Creates a <see cref="H264Configuration"/> from the specified parameter sets.
    /// </summary>
    [NotNull]
    public static H264Configuration GetH264Configuration([NotNull] IReadOnlyList<DataSpan> parameterSets)
    {
        var sequenceParameterSets = parameterSets.Where(IsSequenceParameterSet).ToArray();
        if (!sequenceParameterSets.Any())
        {
            throw new GeneralMediaException("Missing sequence parameter set.");
        }

        var pictureParameterSets = parameterSets.Where(IsPictureParameterSet).ToArray();
        if (!pictureParameterSets.Any())
        {
            throw new GeneralMediaException("Missing picture parameter set.");
        }

        return GetH264Configuration(sequenceParameterSets, pictureParameterSets);
    }

    private static H264Configuration GetH264Configuration(
        IReadOnlyList<DataSpan> sequenceParameterSets,
        IReadOnlyList<DataSpan> pictureParameterSets)
    {
        // Only the first SPS is parsed, and the reader works on the DecodeRbspPayload output
        // rather than on the raw bytes.
        var bitSequenceReader = new BitSequenceReader(
            RbspPayloadDecoder.DecodeRbspPayload(sequenceParameterSets.First()).ToArray());

        // Skips the NAL unit header byte, then reads profile_idc, skips the constraint flags byte
        // and reads level_idc. The unsigned Exp-Golomb value after them is seq_parameter_set_id,
        // which is skipped.
        bitSequenceReader.ReadByte(8);
        var profileIdc = (H264ProfileIdc)bitSequenceReader.ReadByte(8);
        ThrowIfProfileIdcNotSupported(profileIdc);
        bitSequenceReader.ReadByte(8);
        var levelIdc = bitSequenceReader.ReadByte(8);
        bitSequenceReader.ReadUnsignedExpGolomb();

        // These defaults apply when the profile carries no chroma or bit depth fields:
        // chroma_format_idc 1, meaning 4:2:0, and bit depths 0.
        var chromaFormatIdc = 1ul;
        var bitDepthLuma = 0ul;
        var bitDepthChroma = 0ul;

        switch (profileIdc)
        {
            case H264ProfileIdc.High:
            case H264ProfileIdc.High10:
            case H264ProfileIdc.High422:
            case H264ProfileIdc.High444Predictive:
                chromaFormatIdc = bitSequenceReader.ReadUnsignedExpGolomb();

                // chroma_format_idc 3 (4:4:4) adds separate_colour_plane_flag, which is read and
                // ignored.
                if (chromaFormatIdc == 3)
                {
                    bitSequenceReader.ReadBit();
                }

                // These are the bit_depth_luma_minus8 and bit_depth_chroma_minus8 values as coded,
                // for example 0 for 8-bit video, and they are stored that way.
                bitDepthLuma = bitSequenceReader.ReadUnsignedExpGolomb();
                bitDepthChroma = bitSequenceReader.ReadUnsignedExpGolomb();
                // Skip qpprime_y_zero_transform_bypass_flag
                bitSequenceReader.ReadBit();

                // This bit is seq_scaling_matrix_present_flag. When it is set, the lists must be
                // walked to reach the later fields.
                if (bitSequenceReader.ReadBit())
                {
                    ParseScalingMatrix(chromaFormatIdc, bitSequenceReader);
                }
                break;
        }

        // Skips log2_max_frame_num_minus4.
        bitSequenceReader.ReadUnsignedExpGolomb();
        ParsePicOrder(bitSequenceReader);
        var maxNumberOfReferenceFrames = bitSequenceReader.ReadUnsignedExpGolomb();
        // Skips gaps_in_frame_num_value_allowed_flag.
        bitSequenceReader.ReadBit();
        var uncroppedResolution = ParseUncroppedResolution(bitSequenceReader);
        var frameMbsOnlyFlag = bitSequenceReader.ReadBit();
        // Without frame_mbs_only_flag the height counts field-pair map units, so the coded height
        // is doubled. For example, 34 map units of 16 lines give 544, which doubles to 1088.
        if (!frameMbsOnlyFlag)
        {
            // Skip mb_adaptive_frame_field_flag
            bitSequenceReader.ReadBit();
            uncroppedResolution = new Resolution(uncroppedResolution.Width, uncroppedResolution.Height * 2);
        }
        // Skips direct_8x8_inference_flag.
        bitSequenceReader.ReadBit();
        ParseFrameCropping(bitSequenceReader, frameMbsOnlyFlag, out var croppingX, out var croppingY);
        // ParseFrameCropping uses 2-sample crop units, and these lines halve them to 1 where the
        // chroma format needs it: vertically for anything but 4:2:0, and horizontally for
        // monochrome (0) and 4:4:4 (3). For example, 4:2:2 progressive video with
        // frame_crop_bottom_offset 4 gives 8, which is halved to 4 rows.
        if (chromaFormatIdc != 1)
        {
            croppingY /= 2;
        }
        if (chromaFormatIdc == 0 || chromaFormatIdc == 3)
        {
            croppingX /= 2;
        }

        // For example, 1080p 4:2:0 has 120 by 68 macroblocks, giving 1920x1088, and
        // frame_crop_bottom_offset 4 crops 8 rows to leave 1920x1080.
        var croppedResolution = new Resolution(uncroppedResolution.Width - (uint)croppingX, uncroppedResolution.Height - (uint)croppingY);

        var pixelAspectRatio = new AspectRatio(1, 1);
        var colorDescription = new ColorDescription();
        // This bit is vui_parameters_present_flag. Without VUI the pixels are 1:1 and the color
        // description keeps its defaults.
        if (bitSequenceReader.ReadBit())
        {
            pixelAspectRatio = ParsePixelAspectRatio(bitSequenceReader);
            colorDescription = ParseColorDescription(bitSequenceReader);
        }

        // Scales the cropped size by the pixel shape. For example, 1:1 pixels at 1920x1080 give
        // 1920:1080 before Abbreviate, and 4:3 pixels at 1440x1080 give 5760:3240.
        var displayAspectRatio = new AspectRatio(pixelAspectRatio.Horizontal * croppedResolution.Width, pixelAspectRatio.Vertical * croppedResolution.Height);
        var abbreviatedDisplayAspectRatio = displayAspectRatio.Abbreviate();

        const int maxBitsPerSample = 24;
        var imageProperties = new ImageProperties(croppedResolution, maxBitsPerSample, abbreviatedDisplayAspectRatio);

        // Keeps every SPS and PPS passed in, not only the parsed one, and narrows the Exp-Golomb
        // values to bytes.
        var configurationData = new H264ConfigurationData(sequenceParameterSets, pictureParameterSets, profileIdc, colorDescription, levelIdc, (byte)chromaFormatIdc, (byte)bitDepthLuma, (byte)bitDepthChroma, (byte)maxNumberOfReferenceFrames);

        return new H264Configuration(imageProperties, configurationData);
    }

    private static bool IsSequenceParameterSet(DataSpan set)
    {
        return GetNalUnitType(set) == H264NalUnitType.SequenceParameterSet;
    }

    private static bool IsPictureParameterSet(DataSpan set)
    {
        return GetNalUnitType(set) == H264NalUnitType.PictureParameterSet;
    }

    private static H264NalUnitType GetNalUnitType(DataSpan parameterSet)
    {
        // nal_unit_type is the low 5 bits of the first byte. For example, 0x67 & 31 = 7, an SPS,
        // and 0x68 & 31 = 8, a PPS.
        return (H264NalUnitType)(parameterSet[0] & 31);
    }

    private static void ThrowIfProfileIdcNotSupported(H264ProfileIdc profileIdc)
    {
        if (!IsProfileIdcSupported(profileIdc))
        {
            throw new GeneralMediaException($"profile_idc {profileIdc} is currently not supported by this implementation.");
        }
    }

    private static bool IsProfileIdcSupported(H264ProfileIdc profileIdc)
    {
        // Only these four profiles are accepted, and any other profile_idc makes
        // ThrowIfProfileIdcNotSupported throw.
        return profileIdc is H264ProfileIdc.Baseline
            or H264ProfileIdc.Main
            or H264ProfileIdc.High
            or H264ProfileIdc.High444Predictive;
    }

    /// <summary>
    /// Parses the scaling matrix.
    /// </summary>
    private static void ParseScalingMatrix(ulong chromaFormatIdc, BitSequenceReader bitSequenceReader)
    {
        // 4:4:4 signals 12 lists instead of 8. The first 6 are 4x4 lists of 16 entries and the
        // rest are 8x8 lists of 64.
        var numScalingLists = chromaFormatIdc != 3 ? 8 : 12;
        for (var i = 0; i < numScalingLists; i++)
        {
            var presentFlag = bitSequenceReader.ReadBit();
            if (presentFlag)
            {
                var sizeOfScalingList = i < 6 ? 16 : 64;
                ParseScalingList(bitSequenceReader, sizeOfScalingList);
            }
        }
    }

    /// <summary>
    /// Skipping the scaling lists.
    /// </summary>
    private static void ParseScalingList(BitSequenceReader bitSequenceReader, int sizeOfScalingList)
    {
        var scalingList = new uint[sizeOfScalingList];
        // Both values start at 8. Once nextScale reaches 0, no more deltas are read and the last
        // value repeats for the rest of the list. For example, lastScale 8 with delta_scale -8
        // gives (8 - 8 + 256) % 256 = 0.
        var lastScale = 8u;
        var nextScale = 8u;
        for (var j = 0; j < scalingList.Length; j++)
        {
            if (nextScale != 0)
            {
                var deltaScale = GetDeltaScale(bitSequenceReader);
                // Adding 256 keeps the sum non-negative before the modulo. For example, 10 + (-20)
                // + 256 = 246, which stays 246.
                nextScale = (uint)((lastScale + deltaScale + 256) % 256);
            }

            scalingList[j] = nextScale == 0 ? lastScale : nextScale;
            lastScale = scalingList[j];
        }
    }

    private static sbyte GetDeltaScale(BitSequenceReader bitSequenceReader)
    {
        var deltaScale = bitSequenceReader.ReadSignedExpGolomb();
        // delta_scale must fit in -128..127. Anything outside that range throws instead of
        // wrapping in the sbyte cast.
        if (deltaScale < sbyte.MinValue || deltaScale > sbyte.MaxValue)
        {
            throw new GeneralMediaException($"Invalid delta_scale: {deltaScale}");
        }

        return (sbyte)deltaScale;
    }

    private static void ParsePicOrder(BitSequenceReader bitSequenceReader)
    {
        // For pic_order_cnt_type, 0 carries one more Exp-Golomb field
        // (log2_max_pic_order_cnt_lsb_minus4), 2 carries none, 1 is rejected and any value above 2
        // is invalid.
        var picOrderCntType = bitSequenceReader.ReadUnsignedExpGolomb();
        switch (picOrderCntType)
        {
            case 0:
                bitSequenceReader.ReadUnsignedExpGolomb();
                break;
            case 1:
                throw new GeneralMediaException($"pic_order_cnt_type {picOrderCntType} is currently not supported by this implementation.");
            case 2:
                break;
            default:
                throw new GeneralMediaException($"Invalid pic_order_cnt_type encountered: {picOrderCntType}");
        }
    }

    private static Resolution ParseUncroppedResolution(BitSequenceReader bitSequenceReader)
    {
        var width = bitSequenceReader.ReadUnsignedExpGolomb();
        var height = bitSequenceReader.ReadUnsignedExpGolomb();
        // Coded sizes are given in 16-pixel macroblocks minus one. For example, 119 gives 16 * 120
        // = 1920.
        var w = (uint)(16 * (width + 1));
        var h = (uint)(16 * (height + 1));
        return new Resolution(w, h);
    }

    private static void ParseFrameCropping(BitSequenceReader bitSequenceReader, bool frameMbsOnlyFlag, out ulong croppingX, out ulong croppingY)
    {
        var frameCroppingFlag = bitSequenceReader.ReadBit();

        croppingX = 0ul;
        croppingY = 0ul;

        if (frameCroppingFlag)
        {
            var croppingLeft = bitSequenceReader.ReadUnsignedExpGolomb();
            var croppingRight = bitSequenceReader.ReadUnsignedExpGolomb();
            var croppingTop = bitSequenceReader.ReadUnsignedExpGolomb();
            var croppingBottom = bitSequenceReader.ReadUnsignedExpGolomb();
            // Offsets are in crop units, counted here as 2 samples, or 4 rows vertically for
            // field-coded streams, and the caller adjusts them for the chroma format. For example,
            // a bottom offset of 4 in progressive video gives croppingY 8.
            croppingX = 2 * croppingRight + 2 * croppingLeft;
            if (frameMbsOnlyFlag)
            {
                croppingY = 2 * croppingBottom + 2 * croppingTop;
            }
            else
            {
                croppingY = 4 * croppingBottom + 4 * croppingTop;
            }
        }
    }

    private static AspectRatio ParsePixelAspectRatio(BitSequenceReader bitSequenceReader)
    {
        // aspect_ratio_idc is 8 bits wide. The Extended SAR value is followed by a 16-bit
        // sar_width and sar_height, which are returned directly.
        var aspectRatioInfoPresentFlag = bitSequenceReader.ReadBit();
        var aspectRatio = H264AspectRatio.Unspecified;
        if (aspectRatioInfoPresentFlag)
        {
            aspectRatio = (H264AspectRatio)bitSequenceReader.ReadByte(8);
            if (aspectRatio == H264AspectRatio.RatioExtendedSar)
            {
                var width = bitSequenceReader.ReadUInt(16);
                var height = bitSequenceReader.ReadUInt(16);
                return new AspectRatio(width, height);
            }
        }

        // When no aspect ratio info is present, the value stays Unspecified, which maps to 1:1.
        return GetPixelAspectRatio(aspectRatio, bitSequenceReader);
    }

    private static ColorDescription ParseColorDescription(BitSequenceReader bitSequenceReader)
    {
        var primaries = ColorPrimaries.Unspecified;
        var transfer = TransferCharacteristics.Unspecified;
        var matrix = MatrixCoefficient.Unspecified;
        var range = ColorRange.Limited;

        // overscan_info_present_flag is followed by overscan_appropriate_flag, which is skipped.
        if (bitSequenceReader.ReadBit()) // Overscan Info Present Flag
        {
            bitSequenceReader.ReadBit();
        }

        if (bitSequenceReader.ReadBit()) // Video Signal Type Present Flag
        {
            bitSequenceReader.ReadByte(3); // Skip Video Format
            // video_full_range_flag, 0 or 1, becomes the range. Without a video signal type the
            // range stays Limited.
            range = (ColorRange)bitSequenceReader.ReadByte(1);

            if (bitSequenceReader.ReadBit()) // Color Description Present Flag
            {
                // colour_primaries, transfer_characteristics and matrix_coefficients are 8 bits
                // each and are cast straight to the enums. Parsing ends here, and later VUI fields
                // are not read.
                primaries = (ColorPrimaries)bitSequenceReader.ReadByte(8);
                transfer = (TransferCharacteristics)bitSequenceReader.ReadByte(8);
                matrix = (MatrixCoefficient)bitSequenceReader.ReadByte(8);
            }
        }

        return new ColorDescription(primaries, transfer, matrix, range);
    }

    private static AspectRatio GetPixelAspectRatio(
        H264AspectRatio h264AspectRatio,
        BitSequenceReader bitSequenceReader)
    {
        // Maps aspect_ratio_idc to a sample aspect ratio, and unlisted values fall back to 1:1.
        return h264AspectRatio switch
        {
            H264AspectRatio.Unspecified => new AspectRatio(1, 1),
            H264AspectRatio.Ratio1X1 => new AspectRatio(1, 1),
            H264AspectRatio.Ratio12X11 => new AspectRatio(12, 11),
            H264AspectRatio.Ratio10X11 => new AspectRatio(10, 11),
            H264AspectRatio.Ratio16X11 => new AspectRatio(16, 11),
            H264AspectRatio.Ratio40X33 => new AspectRatio(40, 33),
            H264AspectRatio.Ratio24X11 => new AspectRatio(24, 11),
            H264AspectRatio.Ratio20X11 => new AspectRatio(20, 11),
            H264AspectRatio.Ratio32X11 => new AspectRatio(32, 11),
            H264AspectRatio.Ratio80X33 => new AspectRatio(80, 33),
            H264AspectRatio.Ratio18X11 => new AspectRatio(18, 11),
            H264AspectRatio.Ratio15X11 => new AspectRatio(15, 11),
            H264AspectRatio.Ratio64X33 => new AspectRatio(64, 33),
            H264AspectRatio.Ratio160X99 => new AspectRatio(160, 99),
            H264AspectRatio.RatioExtendedSar => new AspectRatio((uint)bitSequenceReader.ReadULong(16), (uint)bitSequenceReader.ReadULong(16)),
            _ => new AspectRatio(1, 1)
        };
    }
}
