/*
 * Parses the first H.264 sequence parameter set in a list into image properties and codec
 * configuration data. The public method sorts the sets by the NAL unit type in their first byte
 * and requires at least one sequence set and one picture set. The private overload then reads the
 * sequence set field by field with one BitSequenceReader, calling the Parse helpers in bitstream
 * order, since each helper consumes bits that the next read depends on. Size, cropping and pixel
 * aspect ratio go into ImageProperties with a fixed frame rate. Profile, level, chroma format and
 * bit depths go into H264ConfigurationData.
 */
using System.Linq;

namespace Telvonex.MediaStreaming.Codecs.H264.Private
{
    using System.Collections.Generic;

    internal class H264ConfigurationService : IH264ConfigurationService
    {
        /// <summary>
        /// Keeps the low five bits of a parameter set's first byte, which GetNalUnitType treats as
        /// the NAL unit type.
        /// </summary>
        private const int H264NalUnitTypeMask = 0x1F;
        /// <summary>
        /// Starting value for both lastScale and nextScale in ParseScalingList.
        /// </summary>
        private const uint DefaultScale = 8;
        /// <summary>
        /// Modulus that wraps each computed scale into the range 0 to 255.
        /// </summary>
        private const long ScaleListCycle = 256;

        /// <summary>
        /// Drops sets of any other type and keeps input order within each group. Throws
        /// MediaException when no sequence set or no picture set is present.
        /// </summary>
        public H264Configuration GetH264Configuration(IReadOnlyList<DataSpan> parameterSets)
        {
            var sequenceParameterSets = parameterSets.Where(IsSequenceParameterSet).ToArray();
            if (!sequenceParameterSets.Any())
            {
                throw new MediaException("Missing sequence parameter set.");
            }

            var pictureParameterSets = parameterSets.Where(IsPictureParameterSet).ToArray();
            if (!pictureParameterSets.Any())
            {
                throw new MediaException("Missing picture parameter set.");
            }

            return GetH264Configuration(sequenceParameterSets, pictureParameterSets);
        }

        /// <summary>
        /// Only the first sequence set is parsed, but every sequence set and picture set is stored
        /// in the returned data. The reads below must stay in this exact order, because each
        /// field's position depends on the bits consumed before it.
        /// </summary>
        private static H264Configuration GetH264Configuration(IReadOnlyList<DataSpan> sequenceParameterSets, IReadOnlyList<DataSpan> pictureParameterSets)
        {
            var sequenceParameterSet = sequenceParameterSets.First();
            var sequenceParameterSetData = sequenceParameterSet.ToByteArray();
            var bitSequenceReader = new BitSequenceReader(sequenceParameterSetData);

            // Consumes the same header byte that GetNalUnitType inspects, so that the profile byte
            // comes next.
            var unknownHeader = bitSequenceReader.ReadByte(8);
            var profile_idc = (H264ProfileIdc)bitSequenceReader.ReadByte(8);
            // Fails before any profile-dependent field is read if the profile is not Baseline,
            // Main or High.
            ThrowIfProfileIdcNotSupported(profile_idc);

            var constraints = bitSequenceReader.ReadByte(8);
            var level_idc = bitSequenceReader.ReadByte(8);
            var seq_parameter_set_id = bitSequenceReader.ReadUnsignedExpGolomb();
            ulong chroma_format_idc = 1; // 1 is the default value
            // The bit depth offsets stay 0 unless the High branch below reads them.
            ulong bit_depth_luma_minus8 = 0; 
            ulong bit_depth_chroma_minus8 = 0;
            // Only these profiles carry chroma format and bit depth fields; for the others the
            // defaults above are kept.
            switch (profile_idc)
            {
                case H264ProfileIdc.High:
                case H264ProfileIdc.High10:
                case H264ProfileIdc.High422:
                case H264ProfileIdc.High444Predictive:
                    chroma_format_idc = bitSequenceReader.ReadUnsignedExpGolomb();
                    // Format 3 adds one extra flag bit, which is skipped.
                    if (chroma_format_idc == 3)
                    {
                        bitSequenceReader.ReadBit();
                    }

                    bit_depth_luma_minus8 = bitSequenceReader.ReadUnsignedExpGolomb();
                    bit_depth_chroma_minus8 = bitSequenceReader.ReadUnsignedExpGolomb();

                    // Skips the one-bit flag that comes before the scaling matrix flag.
                    bitSequenceReader.ReadBit();

                    var seq_scaling_matrix_present_flag = bitSequenceReader.ReadBit();
                    if (seq_scaling_matrix_present_flag)
                    {
                        // The scaling lists are read only to move the reader past them; none of
                        // their values are kept.
                        ParseScalingMatrix(chroma_format_idc, bitSequenceReader);
                    }
                    break;
            }

            var log2_max_frame_num_minus4 = bitSequenceReader.ReadUnsignedExpGolomb();
            // Consumes the picture order fields, or throws for a type it cannot step over.
            ParsePicOrder(bitSequenceReader);

            var max_num_ref_frames = bitSequenceReader.ReadUnsignedExpGolomb();
            // Skips the flag bit between max_num_ref_frames and the picture size.
            bitSequenceReader.ReadBit();

            var uncroppedResolution = ParseUncroppedResolution(bitSequenceReader);
            var frame_mbs_only_flag = bitSequenceReader.ReadBit();
            if (!frame_mbs_only_flag)
            {
                // Skips the extra flag bit that is present only when field coding is allowed.
                bitSequenceReader.ReadBit();
                // With field coding allowed the height is given in field map units, so it is doubled.
                uncroppedResolution = new Resolution(uncroppedResolution.Width, 2 * uncroppedResolution.Height);
            }

            // Skips the flag bit that sits just before the cropping fields.
            bitSequenceReader.ReadBit();
            ParseFrameCropping(bitSequenceReader, frame_mbs_only_flag, out var croppingX, out var croppingY);
            if (chroma_format_idc == 0)
            {
                // Monochrome crop offsets count single pixels in both directions.
                croppingX /= 2;
                croppingY /= 2;
            }

            // For example, 1920x1088 with frame_crop_bottom_offset 4 and frame_mbs_only_flag set
            // gives croppingY 8 and a cropped size of 1920x1080.
            var croppedResolution = new Resolution(uncroppedResolution.Width - (uint)croppingX, uncroppedResolution.Height - (uint)croppingY);

            var vui_parameters_present_flag = bitSequenceReader.ReadBit();

            // Default to 1:1.
            var pixelAspectRatio = new AspectRatio(1, 1);
            if (vui_parameters_present_flag)
            {
                // Only the aspect ratio part at the start of the VUI is read; nothing after it is
                // parsed.
                pixelAspectRatio = ParsePixelAspectRatio(bitSequenceReader);
            }

            // The only supported FrameRate.
            const int FrameRate = 24;

            var imageProperties = new ImageProperties(croppedResolution, FrameRate, pixelAspectRatio);

            var h264ConfigurationData = new H264ConfigurationData(sequenceParameterSets, pictureParameterSets, profile_idc,
                level_idc, (byte)chroma_format_idc, (byte)bit_depth_luma_minus8, (byte)bit_depth_chroma_minus8);
            return new H264Configuration(imageProperties, h264ConfigurationData);
        }

        private static bool IsSequenceParameterSet(DataSpan set)
        {
            return GetNalUnitType(set) == H264NalUnitType.SequenceParameterSet;
        }

        private static bool IsPictureParameterSet(DataSpan set)
        {
            return GetNalUnitType(set) == H264NalUnitType.PictureParameterSet;
        }

        /// <summary>
        /// For example, a first byte of 0x67 gives 0x67 &amp; 0x1F = 7.
        /// </summary>
        private static H264NalUnitType GetNalUnitType(DataSpan parameterSet)
        {
            return (H264NalUnitType)(parameterSet[0] & H264NalUnitTypeMask);
        }

        private static void ThrowIfProfileIdcNotSupported(H264ProfileIdc profileIdc)
        {
            if (!IsProfileIdcSupported(profileIdc))
            {
                throw new MediaException("profile_idc {0} is currently not supported by this implementation.", profileIdc);
            }
        }

        /// <summary>
        /// Baseline, Main and High are the only profiles accepted.
        /// </summary>
        private static bool IsProfileIdcSupported(H264ProfileIdc profileIdc)
        {
            return profileIdc == H264ProfileIdc.Baseline || profileIdc == H264ProfileIdc.Main || profileIdc == H264ProfileIdc.High;
        }

        /// <summary>
        /// Reads eight list flags, or twelve when chroma_format_idc is 3. Each flag that is set is
        /// followed by one list: the first six lists hold 16 entries and the rest hold 64.
        /// </summary>
        private static void ParseScalingMatrix(ulong chromaFormatIdc, BitSequenceReader bitSequenceReader)
        {
            var count = chromaFormatIdc != 3 ? 8 : 12;
            for (var i = 0; i < count; i++)
            {
                if (bitSequenceReader.ReadBit())
                {
                    var sizeOfScalingList = i < 6 ? 16 : 64;
                    ParseScalingList(bitSequenceReader, sizeOfScalingList);
                }
            }
        }

         /// <summary>
         /// Decodes one delta-coded list to keep the reader in step; the decoded values stay local.
         /// Once nextScale reaches 0, no more deltas are read and every remaining entry repeats
         /// lastScale.
         /// </summary>
         private static void ParseScalingList(BitSequenceReader bitSequenceReader, int sizeOfScalingList)
        {
            var scalingList =  new uint[sizeOfScalingList];
            var lastScale = DefaultScale;
            var nextScale = DefaultScale;

            for (var index = 0; index < scalingList.Length; index++)
            {
                if (nextScale != 0)
                {
                    var deltaScale = GetDeltaScale(bitSequenceReader);
                    // Adding 256 keeps the sum positive before the modulo, because the delta is at
                    // least -128. For example, lastScale 8 and delta -10 give (8 - 10 + 256) % 256
                    // = 254.
                    nextScale = (uint)((long)(lastScale + deltaScale + ScaleListCycle) % ScaleListCycle);
                }

                scalingList[index] = nextScale == 0 ? lastScale : nextScale;

                lastScale = scalingList[index];
            }
        }

        /// <summary>
        /// Rejects deltas outside -128 to 127 with MediaException, so the sbyte cast cannot wrap.
        /// </summary>
        private static sbyte GetDeltaScale(BitSequenceReader bitSequenceReader)
        {
            var deltaScale = bitSequenceReader.ReadSignedExpGolomb();
            if (deltaScale < sbyte.MinValue || deltaScale > sbyte.MaxValue)
            {
                throw new MediaException("Invalid delta_scale: {0}", deltaScale);
            }

            return (sbyte)deltaScale;
        }

        /// <summary>
        /// Type 0 carries one extra field and type 2 carries none. Type 1 and any value above 2
        /// throw MediaException.
        /// </summary>
        private static void ParsePicOrder(BitSequenceReader bitSequenceReader)
        {
            var pic_order_cnt_type = bitSequenceReader.ReadUnsignedExpGolomb();
            switch (pic_order_cnt_type)
            {
                case 0:
                    var log2_max_pic_order_cnt_lsb_minus4 = bitSequenceReader.ReadUnsignedExpGolomb();
                    break;
                case 1:
                    throw new MediaException("pic_order_cnt_type {0} is currently not supported by this implementation.", pic_order_cnt_type);
                case 2:
                    break;
                default:
                    throw new MediaException("Invalid pic_order_cnt_type encountered: {0}", pic_order_cnt_type);
            }
        }

        /// <summary>
        /// Sizes are coded in 16-pixel macroblocks minus one. A width field of 119 gives 16 * 120 =
        /// 1920, and a height field of 67 gives 1088.
        /// </summary>
        private static Resolution ParseUncroppedResolution(BitSequenceReader bitSequenceReader)
        {
            var pic_width_in_mbs_minus1 = bitSequenceReader.ReadUnsignedExpGolomb();
            var pic_height_in_mbs_minus1 = bitSequenceReader.ReadUnsignedExpGolomb();
            var width = (uint)(16 * (pic_width_in_mbs_minus1 + 1));
            var height = (uint)(16 * (pic_height_in_mbs_minus1 + 1));

            return new Resolution(width, height);
        }

        /// <summary>
        /// Both outputs are 0 when the cropping flag is clear. Left plus right offsets are doubled.
        /// Top plus bottom offsets are doubled for frame-only coding and quadrupled otherwise,
        /// matching the doubled height.
        /// </summary>
        private static void ParseFrameCropping(BitSequenceReader bitSequenceReader, bool frameMbsOnlyFlag, out ulong croppingX, out ulong croppingY)
        {
            var frame_cropping_flag = bitSequenceReader.ReadBit();
            croppingX = 0;
            croppingY = 0;
            if (frame_cropping_flag)
            {
                var frame_crop_left_offset = bitSequenceReader.ReadUnsignedExpGolomb();
                var frame_crop_right_offset = bitSequenceReader.ReadUnsignedExpGolomb();
                var frame_crop_top_offset = bitSequenceReader.ReadUnsignedExpGolomb();
                var frame_crop_bottom_offset = bitSequenceReader.ReadUnsignedExpGolomb();

                croppingX = 2 * frame_crop_right_offset + 2 * frame_crop_left_offset;
                if (frameMbsOnlyFlag)
                {
                    croppingY = 2 * frame_crop_bottom_offset + 2 * frame_crop_top_offset;
                }
                else
                {
                    croppingY = 4 * frame_crop_bottom_offset + 4 * frame_crop_top_offset;
                }
            }
        }

        /// <summary>
        /// Reads the presence flag and, when it is set, an 8-bit aspect_ratio_idc; without the flag
        /// the ratio is 1:1.
        /// </summary>
        private static AspectRatio ParsePixelAspectRatio(BitSequenceReader bitSequenceReader)
        {
            var aspect_ratio_info_present_flag = bitSequenceReader.ReadBit();
            if (aspect_ratio_info_present_flag)
            {
                var aspect_ratio_idc = (H264AspectRatio)bitSequenceReader.ReadByte(8);
                return GetPixelAspectRatio(aspect_ratio_idc, bitSequenceReader);
            }

            // Use 1:1 as default
            return new AspectRatio(1, 1);
        }

        /// <summary>
        /// Values 1 to 13 map to fixed ratios, and 0 logs a debug message and uses 1:1. The
        /// extended code reads two 16-bit values, width first, since C# evaluates arguments left to
        /// right. Any other value falls through to 1:1.
        /// </summary>
        private static AspectRatio GetPixelAspectRatio(H264AspectRatio h264AspectRatio, BitSequenceReader bitSequenceReader)
        {
            switch (h264AspectRatio)
            {
                case H264AspectRatio.Unspecified:
                    Telvonex.Core.Logging.Log.Debug("Missing aspect ratio. Using default 1:1.");
                    return new AspectRatio(1, 1);
                case H264AspectRatio.Ratio1X1:
                    return new AspectRatio(1, 1);
                case H264AspectRatio.Ratio12X11:
                    return new AspectRatio(12, 11);
                case H264AspectRatio.Ratio10X11:
                    return new AspectRatio(10, 11);
                case H264AspectRatio.Ratio16X11:
                    return new AspectRatio(16, 11);
                case H264AspectRatio.Ratio40X33:
                    return new AspectRatio(40, 33);
                case H264AspectRatio.Ratio24X11:
                    return new AspectRatio(24, 11);
                case H264AspectRatio.Ratio20X11:
                    return new AspectRatio(20, 11);
                case H264AspectRatio.Ratio32X11:
                    return new AspectRatio(32, 11);
                case H264AspectRatio.Ratio80X33:
                    return new AspectRatio(80, 33);
                case H264AspectRatio.Ratio18X11:
                    return new AspectRatio(18, 11);
                case H264AspectRatio.Ratio15X11:
                    return new AspectRatio(15, 11);
                case H264AspectRatio.Ratio64X33:
                    return new AspectRatio(64, 33);
                case H264AspectRatio.Ratio160X99:
                    return new AspectRatio(160, 99);
                case H264AspectRatio.RatioExtendedSar:
                    return new AspectRatio((uint)bitSequenceReader.ReadULong(16), (uint)bitSequenceReader.ReadULong(16));
            }
            return new AspectRatio(1, 1);
        }
    }
}
