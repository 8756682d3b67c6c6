/*
 * Parses an H.264 sequence parameter set field by field with BitSequenceReader and stops once the
 * pixel aspect ratio is known. Fields it does not use are still read so that later fields stay
 * aligned, which means the reads must follow the bitstream order exactly. An unsupported profile,
 * pic_order_cnt_type 1, an out-of-range delta_scale, an unspecified aspect ratio or running out of
 * bits ends with a MediaException. The result carries a resolution in whole macroblocks, the total
 * crop amounts and the pixel aspect ratio.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.IsoIec14496.Private
{
    internal class H264ConfigurationService : IH264ConfigurationService
    {
        public H264Configuration GetH264Configuration(IReadOnlyList<byte> sequenceParameterSet)
        {
            // ToArray gives the reader its own array of the parameter set bytes.
            var bitSequenceReader = new BitSequenceReader(sequenceParameterSet.ToArray());

            // The input starts with the NAL header byte, which is consumed here before
            // profile_idc.
            bitSequenceReader.ReadByte(8); // forbidden_zero_bit, nal_ref_idc, nal_unit_type
            var profileIdc = (H264ProfileIdc)bitSequenceReader.ReadByte(8);
            // Only Baseline, Main and High pass; any other value stops parsing here.
            ThrowIfProfileIdcNotSupported(profileIdc);
            bitSequenceReader.ReadByte(8); // constraint_set_n_flags
            var levelIdc = bitSequenceReader.ReadByte(8);
            bitSequenceReader.ReadUnsignedExpGolomb(); // seq_parameter_set_id

            // Profiles without the chroma fields default to chroma_format_idc 1.
            ulong chromaFormatIdc = 1;
            // These profiles carry chroma, bit depth and scaling fields, which must be consumed
            // before log2_max_frame_num_minus4.
            if (profileIdc == H264ProfileIdc.High || profileIdc == H264ProfileIdc.High10 || profileIdc == H264ProfileIdc.High422 || profileIdc == H264ProfileIdc.High444Predictive)
            {
                chromaFormatIdc = bitSequenceReader.ReadUnsignedExpGolomb();
                if (chromaFormatIdc == 3)
                {
                    bitSequenceReader.ReadBit(); // separate_colour_plane_flag
                }
                bitSequenceReader.ReadUnsignedExpGolomb(); // bit_depth_luma_minus8
                bitSequenceReader.ReadUnsignedExpGolomb(); // bit_depth_chroma_minus8
                bitSequenceReader.ReadBit(); // qpprime_y_zero_transform_bypass_flag
                var seqScalingMatrixPresentFlag = bitSequenceReader.ReadBit(); // seq_scaling_matrix_present_flag
                if (seqScalingMatrixPresentFlag)
                {
                    // The matrix parser needs chromaFormatIdc because value 3 adds four more
                    // lists.
                    ParseScalingMatrix(chromaFormatIdc, bitSequenceReader);
                }
            }

            bitSequenceReader.ReadUnsignedExpGolomb(); // log2_max_frame_num_minus4
            ParsePicOrder(bitSequenceReader);
            bitSequenceReader.ReadUnsignedExpGolomb(); // max_num_ref_frames
            bitSequenceReader.ReadBit(); // gaps_in_frame_num_value_allowed_flag
            // Width and height here are in 16-pixel units, before any field doubling or cropping.
            var resolution = ParseResolution(bitSequenceReader);

            var frameMbsOnlyFlag = bitSequenceReader.ReadBit();
            if (!frameMbsOnlyFlag)
            {
                bitSequenceReader.ReadBit(); // mb_adaptive_frame_field_flag
                // The height was read in field map units, so the frame is twice as high.
                resolution = new Resolution(resolution.Width, 2 * resolution.Height);
            }

            bitSequenceReader.ReadBit(); // direct_8x8_inference_flag
            // Cropping is read after frame_mbs_only_flag because field coding changes its vertical
            // unit.
            ParseFrameCropping(bitSequenceReader, frameMbsOnlyFlag, out var croppingX, out var croppingY);
            if (chromaFormatIdc == 0)
            {
                // Monochrome crop offsets count single pixels in both directions.
                croppingX /= 2;
                croppingY /= 2;
            }
            var vuiParametersPresentFlag = bitSequenceReader.ReadBit();

            // Without VUI the pixel aspect ratio stays square.
            var aspectRatio = new AspectRatio(1, 1);
            if (vuiParametersPresentFlag)
            {
                aspectRatio = ParsePixelAspectRatio(bitSequenceReader);
            }

            // Bit depth is not taken from the stream; 24 is always reported.
            var bitCount = 24;

            return new H264Configuration(
                new ImageProperties(resolution, bitCount, aspectRatio),
                profileIdc,
                levelIdc,
                croppingX,
                croppingY);
        }

        private static void ThrowIfProfileIdcNotSupported(H264ProfileIdc profileIdc)
        {
            if (!IsProfileIdcSupported(profileIdc))
            {
                throw new MediaException("profile_idc {0} is currently not supported by this implementation.", profileIdc);
            }
        }

        private static bool IsProfileIdcSupported(H264ProfileIdc profileIdc)
        {
            return
                profileIdc == H264ProfileIdc.Baseline ||
                profileIdc == H264ProfileIdc.Main ||
                profileIdc == H264ProfileIdc.High;
        }

        private static void ParseScalingMatrix(ulong chromaFormatIdc, BitSequenceReader bitSequenceReader)
        {
            // There are eight scaling lists, or twelve when chroma_format_idc is 3. The first six
            // are 4x4 lists of 16 entries and the rest are 8x8 lists of 64.
            var maxCount = chromaFormatIdc != 3 ? 8 : 12;
            for (var index = 0; index < maxCount; index++)
            {
                var seqScalingListPresentFlag = bitSequenceReader.ReadBit();
                if (seqScalingListPresentFlag)
                {
                    var sizeOfScalingList = index < 6 ? 16 : 64;
                    ParseScalingList(bitSequenceReader, sizeOfScalingList);
                }
            }
        }

        private static void ParseScalingList(BitSequenceReader bitSequenceReader, int sizeOfScalingList)
        {
            // The caller gets no values back from this walk; what matters is that exactly the
            // right number of delta_scale codes is consumed.
            var scalingList = new uint[sizeOfScalingList];
            var lastScale = (uint)8;
            var nextScale = (uint)8;
            for (var index = 0; index < scalingList.Length; index++)
            {
                // Once nextScale reaches 0, no further codes are read and every remaining entry
                // repeats lastScale.
                if (nextScale != 0)
                {
                    var deltaScale = GetDeltaScale(bitSequenceReader);
                    // Values wrap into 0..255. lastScale 8 with deltaScale -3 gives (8 - 3 + 256)
                    // % 256 = 5, and lastScale 8 with -8 gives 0, which ends the reads.
                    nextScale = (uint)((lastScale + deltaScale + 256) % 256);
                }
                scalingList[index] = (nextScale == 0) ? lastScale : nextScale;
                lastScale = scalingList[index];
            }
        }

        private static sbyte GetDeltaScale(BitSequenceReader bitSequenceReader)
        {
            var result = bitSequenceReader.ReadSignedExpGolomb();

            // delta_scale must fit a signed byte, -128 to 127; other values throw.
            if (result < sbyte.MinValue || result > sbyte.MaxValue)
            {
                throw new MediaException("Invalid delta_scale: {0}", result);
            }

            return (sbyte)result;
        }

        private static void ParsePicOrder(BitSequenceReader bitSequenceReader)
        {
            var isPicOrderType = bitSequenceReader.ReadUnsignedExpGolomb();

            // Type 0 has one more field and type 2 has none. Type 1 is rejected, and anything
            // above 2 is invalid.
            switch (isPicOrderType)
            {
                case 0:
                    bitSequenceReader.ReadUnsignedExpGolomb(); //log2_max_pic_order_cnt_lsb_minus4
                    break;

                case 1:
                    throw new MediaException("pic_order_cnt_type {0} is currently not supported by this implementation.", isPicOrderType);

                case 2:
                    // Nothing to be parsed
                    break;

                default:
                    throw new MediaException("Invalid pic_order_cnt_type encountered: {0}", isPicOrderType);
            }
        }

        private static Resolution ParseResolution(BitSequenceReader bitSequenceReader)
        {
            var picWidthInMbsMinus1 = bitSequenceReader.ReadUnsignedExpGolomb();
            var picHeightInMapUnitsMinus1 = bitSequenceReader.ReadUnsignedExpGolomb();

            const int roundingFactor = 16;
            // pic_width_in_mbs_minus1 = 119 gives 120 * 16 = 1920, and
            // pic_height_in_map_units_minus1 = 67 gives 68 * 16 = 1088, which cropping can bring
            // to 1080.
            var width = (int)((picWidthInMbsMinus1 + 1) * roundingFactor);
            var height = (int)((picHeightInMapUnitsMinus1 + 1) * roundingFactor);

            return new Resolution(width, height);
        }

        private static void ParseFrameCropping(BitSequenceReader bitSequenceReader, bool frameMbsOnlyFlag, out ulong croppingX, out ulong croppingY)
        {
            var frameCroppingFlag = bitSequenceReader.ReadBit();

            croppingX = 0;
            croppingY = 0;
            if (frameCroppingFlag)
            {
                // The four offsets are read in left, right, top, bottom order.
                var croppingLeft = bitSequenceReader.ReadUnsignedExpGolomb();
                var croppingRight = bitSequenceReader.ReadUnsignedExpGolomb();
                var croppingTop = bitSequenceReader.ReadUnsignedExpGolomb();
                var croppingBottom = bitSequenceReader.ReadUnsignedExpGolomb();

                // Horizontal offsets count units of 2 pixels, so left 2 and right 6 give 4 + 12 =
                // 16.
                croppingX = 2 * croppingRight + 2 * croppingLeft;

                if (frameMbsOnlyFlag)
                {
                    // Frame-only streams use 2-pixel vertical units, so bottom 4 gives 8, matching
                    // 1088 - 8 = 1080.
                    croppingY = 2 * croppingBottom + 2 * croppingTop;
                }
                else
                {
                    // With field coding each vertical unit spans twice as many lines, so bottom 4
                    // gives 16.
                    croppingY = 4 * croppingBottom + 4 * croppingTop;
                }
            }
        }

        private static AspectRatio ParsePixelAspectRatio(BitSequenceReader bitSequenceReader)
        {
            // Only the aspect ratio fields of the VUI are read; all later VUI fields are left
            // unread.
            var aspectRatioInfoPresentFlag = bitSequenceReader.ReadBit();

            if (aspectRatioInfoPresentFlag)
            {
                var aspectRatioIdc = bitSequenceReader.ReadByte(8);
                return GetPixelAspectRatio((H264AspectRatio)aspectRatioIdc, bitSequenceReader);
            }

            return new AspectRatio(1, 1);
        }

        private static AspectRatio GetPixelAspectRatio(H264AspectRatio h264AspectRatio, BitSequenceReader bitSequenceReader)
        {
            switch (h264AspectRatio)
            {
                // An unspecified aspect_ratio_idc is treated as an error, while unlisted idc
                // values fall back to square pixels.
                case H264AspectRatio.Unspecified:
                    throw new MediaException("Aspect Ratio unspecified!");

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
                    // C# evaluates arguments left to right, so sar_width is read before
                    // sar_height, 16 bits each.
                    return new AspectRatio((uint)bitSequenceReader.ReadULong(16), (uint)bitSequenceReader.ReadULong(16));

                default:
                    return new AspectRatio(1, 1);
            }
        }
    }
}
