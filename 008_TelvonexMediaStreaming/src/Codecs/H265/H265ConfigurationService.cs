/*
 * Extracts image and decoder configuration from an H.265 sequence parameter set. The public entry
 * picks the first parameter set whose NAL header marks it as an SPS, converts it to RBSP bytes and
 * finds the trailing stop bit. It then walks the SPS syntax with one BitSequenceReader that each
 * private Parse helper advances in turn, so the helpers must run in exact bitstream order or every
 * later field shifts. Only sizes, conformance window, chroma format, bit depths, reorder count,
 * profile/tier/level and some VUI fields are kept; the rest are read only to move past them.
 * Out-of-range fields raise GeneralMediaException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming.Codecs.H265
{
    /// <summary>
    /// Keeps no fields, so all parsing state lives in the reader and locals of a single call.
    /// </summary>
    internal static class H265ConfigurationService
    {
        // Rec. ITU-T H.265 (04/2015)
        [NotNull]
        public static H265Configuration GetH265Configuration([NotNull] IReadOnlyList<DataSpan> parameterSets)
        {
            // Only the list reference is checked; an empty list, or one without any SPS, fails at
            // First below with the usual LINQ exception instead of a media exception.
            Parameter.RequiresNotNull(parameterSets);

            // GetParameterSetsByType keeps input order, so with several SPS entries the earliest
            // one is parsed and the others are ignored.
            IReadOnlyList<byte> rbspData = H265NalUnitUtility.GetRawByteSequencePayloadData(GetParameterSetsByType(parameterSets, H265NalUnitType.SequenceParameterSet).First());

            // Found once up front because both the extension-skipping loop and the final skip of
            // trailing bits measure against this bit position.
            uint rbspTrailingBitsStartPosition = H265ByteParser.GetTrailingBitsStartPosition(rbspData);

            UInt64 maxNumReorderPictures = 0;

            BitSequenceReader bitSequenceReader = new BitSequenceReader(rbspData.ToArray());

            // Skips the 4-bit field that precedes sps_max_sub_layers_minus1 in the SPS syntax.
            bitSequenceReader.Step(4);

            // A 3-bit value, so 0 to 7; it sizes the sub-layer loops in the profile/tier/level,
            // ordering info and HRD parsing.
            int spsMaxSubLayersMinus1 = bitSequenceReader.ReadByte(3);

            // sps_temporal_id_nesting_flag, not kept.
            bitSequenceReader.Step(1);

            // An SPS always carries the general profile part, hence profilePresentFlag is true.
            ProfileTierLevel profileTierLevel = ParseProfileTierLevel(true, spsMaxSubLayersMinus1, bitSequenceReader);

            // sps_seq_parameter_set_id, read only to advance past it.
            bitSequenceReader.ReadUnsignedExpGolomb();
            byte chromaFormatIdc = GetChromaFormatIdc(bitSequenceReader);
            // separate_colour_plane_flag exists in the bitstream only for chroma_format_idc 3
            // (4:4:4); reading it in any other case would misalign every following field.
            if (chromaFormatIdc == 3)
                bitSequenceReader.Step(1);

            UInt64 picWidthInLumaSamples = bitSequenceReader.ReadUnsignedExpGolomb();
            UInt64 picHeightInLumaSamples = bitSequenceReader.ReadUnsignedExpGolomb();

            // When this flag is 0 the four offsets stay 0 and CalculateCropping returns the coded
            // size unchanged.
            byte conformanceWindowFlag = bitSequenceReader.ReadByte(1);

            UInt64 confWinLeftOffset = 0, confWinRightOffset = 0, confWinTopOffset = 0, confWinBottomOffset = 0;
            if (IsTrue(conformanceWindowFlag))
            {
                confWinLeftOffset = bitSequenceReader.ReadUnsignedExpGolomb();
                confWinRightOffset = bitSequenceReader.ReadUnsignedExpGolomb();
                confWinTopOffset = bitSequenceReader.ReadUnsignedExpGolomb();
                confWinBottomOffset = bitSequenceReader.ReadUnsignedExpGolomb();
            }

            byte bitDepthLumaMinus8 = GetBitDepthLumaMinus8(bitSequenceReader);
            byte bitDepthChromaMinus8 = GetBitDepthChromaMinus8(bitSequenceReader);

            // Clause 7.4.3.2.1 below eq. (7-10)
            UInt64 log2MaxPicOrderCntLsbMinus4Value = bitSequenceReader.ReadUnsignedExpGolomb();
            // The bound of 12 keeps the POC LSB length (value + 4) between 4 and 16 bits; that
            // length is later used as the bit count for each lt_ref_pic_poc_lsb_sps read.
            if (log2MaxPicOrderCntLsbMinus4Value > 12)
                throw new MediaExceptions.GeneralMediaException($"Invalid log2_max_pic_order_cnt_lsb_minus4: {log2MaxPicOrderCntLsbMinus4Value}");

            // The check above guarantees the value fits, so the narrowing cast cannot lose bits.
            uint log2MaxPicOrderCntLsbMinus4 = (uint) log2MaxPicOrderCntLsbMinus4Value;

            // Use for finding max num reorder frames
            // Clause 7.3.2.2.1
            byte subLayerOrderingInfoPresentFlag = bitSequenceReader.ReadByte(1);
            // With the flag set, one triple is coded per sub-layer; otherwise only the highest
            // sub-layer's triple is present. Example: spsMaxSubLayersMinus1 = 2 reads triples for
            // i = 0, 1, 2 when the flag is 1, and a single triple with i = 2 when it is 0.
            for (int i = IsTrue(subLayerOrderingInfoPresentFlag) ? 0 : spsMaxSubLayersMinus1; i <= spsMaxSubLayersMinus1; i++)
            {
                // sps_max_dec_pic_buffering_minus1, skipped.
                bitSequenceReader.ReadUnsignedExpGolomb();
                // sps_max_num_reorder_pics; the largest value over all coded sub-layers becomes
                // the reported reorder depth, e.g. values 0, 1, 2 give 2.
                maxNumReorderPictures = Math.Max(maxNumReorderPictures, bitSequenceReader.ReadUnsignedExpGolomb());
                // sps_max_latency_increase_plus1, skipped.
                bitSequenceReader.ReadUnsignedExpGolomb();
            }

            // These six ue(v) reads cover the luma coding-block and transform-block size fields
            // and the two max transform hierarchy depths, in that syntax order.
            bitSequenceReader.ReadUnsignedExpGolomb();
            bitSequenceReader.ReadUnsignedExpGolomb();
            bitSequenceReader.ReadUnsignedExpGolomb();
            bitSequenceReader.ReadUnsignedExpGolomb();
            bitSequenceReader.ReadUnsignedExpGolomb();
            bitSequenceReader.ReadUnsignedExpGolomb();

            byte scalingListEnabledFlag = bitSequenceReader.ReadByte(1);
            // The && short-circuits, so sps_scaling_list_data_present_flag is read only when
            // scaling lists are enabled, matching the syntax; otherwise no extra bit is consumed.
            if (IsTrue(scalingListEnabledFlag) && IsTrue(bitSequenceReader.ReadByte(1)))
                ParseScalingListData(bitSequenceReader);

            bitSequenceReader.Step(1); // amp_enabled_flag
            bitSequenceReader.Step(1); // sample_adaptive_offset_enabled_flag

            byte pcmEnabledFlag = bitSequenceReader.ReadByte(1);
            // The PCM group is 4 + 4 + ue + ue + 1 bits and is present only when pcm_enabled_flag
            // is 1.
            if (IsTrue(pcmEnabledFlag))
            {
                bitSequenceReader.Step(4); // pcm_sample_bit_depth_luma_minus1
                bitSequenceReader.Step(4); // pcm_sample_bit_depth_chroma_minus1
                bitSequenceReader.ReadUnsignedExpGolomb(); // log2_min_pcm_luma_coding_block_size_minus3
                bitSequenceReader.ReadUnsignedExpGolomb(); // log2_diff_max_min_pcm_luma_coding_block_size
                bitSequenceReader.Step(1); // pcm_loop_filter_disabled_flag
            }

            UInt64 numShortTermRefPicSetsValue = bitSequenceReader.ReadUnsignedExpGolomb();
            // 64 is the largest allowed num_short_term_ref_pic_sets; the check also bounds the
            // loop and makes the cast to int below lossless.
            if (numShortTermRefPicSetsValue > 64)
                throw new MediaExceptions.GeneralMediaException($"Invalid num_short_term_ref_pic_sets: {numShortTermRefPicSetsValue}");

            int spsNumShortTermRefPicSets = (int) numShortTermRefPicSetsValue;
            // Receives the NumDeltaPocs of each set in index order; an inter-predicted set looks
            // up its reference set's entry here, so sets must be parsed strictly from index 0
            // upward.
            List<int> numDeltaPocs = new List<int>();
            for (int stRpsIdx = 0; stRpsIdx < spsNumShortTermRefPicSets; stRpsIdx++)
                ParseNumShortTermRefPicSets(stRpsIdx, spsNumShortTermRefPicSets, numDeltaPocs, bitSequenceReader);

            byte longTermRefPicsPresentFlag = bitSequenceReader.ReadByte(1);
            if (IsTrue(longTermRefPicsPresentFlag))
            {
                UInt64 numLongTermRefPicsSpsValue = bitSequenceReader.ReadUnsignedExpGolomb();
                // 32 is the largest allowed num_long_term_ref_pics_sps, which bounds the loop
                // below.
                if (numLongTermRefPicsSpsValue > 32)
                    throw new MediaExceptions.GeneralMediaException($"Invalid num_long_term_ref_pics_sps: {numLongTermRefPicsSpsValue}");

                int numLongTermRefPicsSps = (int) numLongTermRefPicsSpsValue;
                // Each entry is lt_ref_pic_poc_lsb_sps followed by used_by_curr_pic_lt_sps_flag;
                // with log2MaxPicOrderCntLsbMinus4 = 4 each entry takes 8 + 1 = 9 bits.
                for (int i = 0; i < numLongTermRefPicsSps; i++)
                {
                    // Eq. (7-10)
                    bitSequenceReader.ReadULong(log2MaxPicOrderCntLsbMinus4 + 4);
                    // used_by_curr_pic_lt_sps_flag.
                    bitSequenceReader.Step(1);
                }
            }

            bitSequenceReader.Step(1); // sps_temporal_mvp_enabled_flag
            bitSequenceReader.Step(1); // strong_intra_smoothing_enabled_flag

            byte vuiParametersPresentFlag = bitSequenceReader.ReadByte(1);
            // Without VUI, the default instance reports an unspecified 1:1 pixel aspect ratio,
            // minimum spatial segmentation 0 and a default ColorDescription.
            VuiParameters vuiParameters = new VuiParameters();
            if (IsTrue(vuiParametersPresentFlag))
                vuiParameters = ParseVuiParameters(spsMaxSubLayersMinus1, bitSequenceReader);

            // The extension flags stay 0 when this flag is 0, so none of the extension parsers
            // below run.
            byte spsExtensionPresentFlag = bitSequenceReader.ReadByte(1);
            byte spsRangeExtensionFlag = 0, spsMultilayerExtensionFlag = 0, spsSccExtensionFlag = 0, spsExtension4Bits = 0;
            if (IsTrue(spsExtensionPresentFlag))
            {
                spsRangeExtensionFlag = bitSequenceReader.ReadByte(1);
                spsMultilayerExtensionFlag = bitSequenceReader.ReadByte(1);
                spsSccExtensionFlag = bitSequenceReader.ReadByte(1);
                // Read as 5 bits; IsTrue with 5 below is true only when all five bits are 1.
                spsExtension4Bits = bitSequenceReader.ReadByte(5);
            }

            // The extension bodies are parsed in the same order as their flags were read, since
            // each one starts where the previous ended.
            if (IsTrue(spsRangeExtensionFlag))
                ParseSpsRangeExtension(bitSequenceReader);

            if (IsTrue(spsMultilayerExtensionFlag))
                ParseSpsMultilayerExtension(bitSequenceReader);

            if (IsTrue(spsSccExtensionFlag))
                ParseSps3DExtension(bitSequenceReader);

            // When the five-bit field is all ones, single bits are stepped over until MoreRbspData
            // reports the trailing-bit position has been reached.
            if (IsTrue(spsExtension4Bits, 5))
            {
                // Compares the passed RBSP byte count, less the reader's RemainingBits, against
                // the stop-bit position found earlier.
                while (MoreRbspData((uint) rbspData.Count, rbspTrailingBitsStartPosition, bitSequenceReader))
                    bitSequenceReader.Step(1);
            }

            // Skip the remaining rbsp trailing bits
            uint remainingBits = (uint) ((rbspData.Count * 8) - rbspTrailingBitsStartPosition);
            // Steps the span from the stop bit to the end of the RBSP. Example: a 20-byte RBSP
            // ending in 0x80 has its stop bit at 152, so 160 - 152 = 8 bits are skipped.
            bitSequenceReader.Step(remainingBits);

            // Only the values kept above are passed on; the bitstream reader is not needed after
            // this point.
            return GetH265Configuration(
                picWidthInLumaSamples,
                picHeightInLumaSamples,
                vuiParameters,
                chromaFormatIdc,
                confWinLeftOffset,
                confWinRightOffset,
                confWinTopOffset,
                confWinBottomOffset,
                profileTierLevel,
                bitDepthLumaMinus8,
                bitDepthChromaMinus8,
                maxNumReorderPictures,
                parameterSets);
        }

        /// <summary>
        /// Matches on the type encoded in the first header byte and keeps input order, so callers
        /// can rely on First returning the earliest match.
        /// </summary>
        private static DataSpan[] GetParameterSetsByType(IEnumerable<DataSpan> parameterSets, H265NalUnitType h265NalUnitType)
        {
            return parameterSets.Where(span => GetNalUnitType(span) == h265NalUnitType).ToArray();
        }

        /// <summary>
        /// Accepts 0 to 8, meaning luma bit depths of 8 to 16; anything larger throws before the
        /// byte cast.
        /// </summary>
        private static byte GetBitDepthLumaMinus8(BitSequenceReader bitSequenceReader)
        {
            UInt64 bitDepthLumaMinus8 = bitSequenceReader.ReadUnsignedExpGolomb();

            if (bitDepthLumaMinus8 > 8)
                throw new MediaExceptions.GeneralMediaException($"Invalid bit_depth_luma_minus8: {bitDepthLumaMinus8}");

            return (byte) bitDepthLumaMinus8;
        }

        /// <summary>
        /// Same 0 to 8 range as the luma depth, applied to chroma.
        /// </summary>
        private static byte GetBitDepthChromaMinus8(BitSequenceReader bitSequenceReader)
        {
            UInt64 bitDepthChromaMinus8 = bitSequenceReader.ReadUnsignedExpGolomb();

            if (bitDepthChromaMinus8 > 8)
                throw new MediaExceptions.GeneralMediaException($"Invalid bit_depth_chroma_minus8: {bitDepthChromaMinus8}");

            return (byte) bitDepthChromaMinus8;
        }

        /// <summary>
        /// Cropping comes first because it validates the conformance window and throws before any
        /// result object is built.
        /// </summary>
        [NotNull]
        private static H265Configuration GetH265Configuration(
            ulong picWidthInLumaSamples,
            ulong picHeightInLumaSamples,
            VuiParameters vuiParameters,
            byte chromaFormatIdc,
            ulong confWinLeftOffset,
            ulong confWinRightOffset,
            ulong confWinTopOffset,
            ulong confWinBottomOffset,
            ProfileTierLevel profileTierLevel,
            byte bitDepthLumaMinus8,
            byte bitDepthChromaMinus8,
            ulong maxNumReorderFrames,
            [NotNull] IReadOnlyList<DataSpan> parameterSets)
        {
            CalculateCropping(
                chromaFormatIdc,
                picWidthInLumaSamples,
                picHeightInLumaSamples,
                confWinLeftOffset,
                confWinRightOffset,
                confWinTopOffset,
                confWinBottomOffset,
                out ulong croppedWidth,
                out ulong croppedHeight
                );

            // Dimensions are the cropped size, not the coded size, e.g. 1920x1080 rather than
            // 1920x1088.
            Resolution resolution = new Resolution((uint)croppedWidth, (uint)croppedHeight);

            // A fixed value, not derived from the bit depths read from the SPS.
            const int bitsPerPixel = 24;
            AspectRatio pixelAspectRatio = GetPixelAspectRatio(vuiParameters);

            // The display shape is the pixel aspect ratio scaled by the cropped size. Example:
            // 1440x1080 with a 4:3 pixel ratio gives 5760:4320 before Abbreviate.
            AspectRatio sensorAspectRatio = new AspectRatio(pixelAspectRatio.Horizontal * resolution.Width, pixelAspectRatio.Vertical * resolution.Height).Abbreviate();

            ImageProperties imageProperties = new ImageProperties(resolution, bitsPerPixel, sensorAspectRatio);

            // The reorder depth is the maximum over sub-layers computed in the SPS loop, and the
            // colour description falls back to the VUI defaults when no VUI was present.
            H265ConfigurationData configurationData = new H265ConfigurationData(
                parameterSets,
                profileTierLevel.GeneralTierFlag,
                profileTierLevel.ProfileIdc,
                profileTierLevel.GeneralProfileCompatibilityFlags,
                profileTierLevel.GeneralLevelIdc,
                vuiParameters.ColorDescription,
                vuiParameters.MinSpatialSegmentationIdc,
                chromaFormatIdc,
                bitDepthLumaMinus8,
                bitDepthChromaMinus8,
                maxNumReorderFrames);

            return new H265Configuration(imageProperties, configurationData);
        }

        /// <summary>
        /// Converts the conformance window offsets, which are in chroma sample units, into luma
        /// samples and subtracts them from the coded size.
        /// </summary>
        private static void CalculateCropping(uint chromaFormatIdc,
            ulong picWidthInLumaSamples,
            ulong picHeightInLumaSamples,
            ulong confWinLeftOffset,
            ulong confWinRightOffset,
            ulong confWinTopOffset,
            ulong confWinBottomOffset,
            out ulong croppedWidth,
            out ulong croppedHeight)
        {
            // Unknown chroma formats throw here, although GetChromaFormatIdc has already limited
            // the value to 0 to 3.
            DerivePictureFormatTerms(chromaFormatIdc, out ulong subWidthC, out ulong subHeightC);

            // See clause 7.4.3.2.1: the conformance window must lie within the decoded picture
            ulong maxHorizontalOffset = picWidthInLumaSamples / subWidthC;
            ulong maxVerticalOffset = picHeightInLumaSamples / subHeightC;
            // Testing left < max first keeps max - left from underflowing; together the two tests
            // require left + right < max, so the cropped width stays at least 1 chroma unit wide
            // and the subtraction below cannot wrap.
            if (confWinLeftOffset >= maxHorizontalOffset || confWinRightOffset >= maxHorizontalOffset - confWinLeftOffset)
                throw new MediaExceptions.GeneralMediaException($"Invalid horizontal conformance window offsets: {confWinLeftOffset}, {confWinRightOffset}");
            // Same rule vertically, so top + bottom must be less than the height in chroma rows.
            if (confWinTopOffset >= maxVerticalOffset || confWinBottomOffset >= maxVerticalOffset - confWinTopOffset)
                throw new MediaExceptions.GeneralMediaException($"Invalid vertical conformance window offsets: {confWinTopOffset}, {confWinBottomOffset}");

            // See Rec. ITU-T H.265 (04/2015); Clauses 7.4.3.2.1 - Sequence parameter set RBSP semantics
            croppedWidth = picWidthInLumaSamples - (subWidthC * (confWinRightOffset + confWinLeftOffset));
            // See clause 7.4.3.2.1, "SubHeightC" explanation.
            croppedHeight = picHeightInLumaSamples - (subHeightC * (confWinTopOffset + confWinBottomOffset));
        }

        // Rec. ITU-T H.265 (04/2015), 7.2
        private static bool MoreRbspData(uint dataLength, uint trailingBitsStartPosition, BitSequenceReader bitSequenceReader)
        {
            // The stop-bit position is passed in rather than recomputed, so the scan over the last
            // byte runs once per SPS.
            return dataLength - bitSequenceReader.RemainingBits < trailingBitsStartPosition;
        }

        /// <summary>
        /// The range extension is nine one-bit flags, so it always consumes exactly 9 bits.
        /// </summary>
        private static void ParseSpsRangeExtension(BitSequenceReader bitSequenceReader)
        {
            // See Rec. ITU-T H.265 (08/2021) 7.3.2.2.2
            bitSequenceReader.Step(1); // transform_skip_rotation_enabled_flag
            bitSequenceReader.Step(1); // transform_skip_context_enabled_flag
            bitSequenceReader.Step(1); // implicit_rdpcm_enabled_flag
            bitSequenceReader.Step(1); // explicit_rdpcm_enabled_flag
            bitSequenceReader.Step(1); // extended_precision_processing_flag
            bitSequenceReader.Step(1); // intra_smoothing_disabled_flag
            bitSequenceReader.Step(1); // high_precision_offsets_enabled_flag
            bitSequenceReader.Step(1); // persistent_rice_adaptation_enabled_flag
            bitSequenceReader.Step(1); // cabac_bypass_alignment_enabled_flag
        }

        /// <summary>
        /// The multilayer extension is a single flag bit.
        /// </summary>
        private static void ParseSpsMultilayerExtension(BitSequenceReader bitSequenceReader)
        {
            bitSequenceReader.Step(1); // inter_view_mv_vert_constraint_flag
        }

        /// <summary>
        /// The loop runs twice; index 0 and index 1 carry different field sets, so the branch
        /// decides which layout is skipped.
        /// </summary>
        private static void ParseSps3DExtension(BitSequenceReader bitSequenceReader)
        {
            // There are 2 textures allowed, depth and texture
            for (int d = 0; d <= 1; d++)
            {
                bitSequenceReader.Step(1); // iv_di_mc_enabled_flag[ d ]
                bitSequenceReader.Step(1); // iv_mv_scal_enabled_flag[ d ]

                if (d == 0)
                {
                    // The only variable-length field on the d = 0 pass.
                    bitSequenceReader.ReadUnsignedExpGolomb(); // log2_ivmc_sub_pb_size_minus3[ 0 ]
                    bitSequenceReader.Step(1); // iv_res_pred_enabled_flag[ 0 ]
                    bitSequenceReader.Step(1); // depth_ref_enabled_flag[ 0 ]
                    bitSequenceReader.Step(1); // vsp_mc_enabled_flag[ 0 ]
                    bitSequenceReader.Step(1); // dbbp_enabled_flag[ 0 ]
                }
                else
                {
                    bitSequenceReader.Step(1); // tex_mc_enabled_flag[ 1 ]
                    // The only variable-length field on the d = 1 pass.
                    bitSequenceReader.ReadUnsignedExpGolomb(); // log2_texmc_sub_pb_size_minus3[ 1 ]
                    bitSequenceReader.Step(1); // intra_contour_enabled_flag[ 1 ]
                    bitSequenceReader.Step(1); // intra_dc_only_wedge_enabled_flag[ 1 ]
                    bitSequenceReader.Step(1); // cqt_cu_part_pred_enabled_flag[ 1 ]
                    bitSequenceReader.Step(1); // inter_dc_only_enabled_flag[ 1 ]
                    bitSequenceReader.Step(1); // skip_intra_enabled_flag[ 1 ]
                }
            }
        }
        
        /// <summary>
        /// Reads VUI fields strictly in syntax order and keeps only the aspect ratio, the extended
        /// SAR size, the colour range and description, and min_spatial_segmentation_idc.
        /// </summary>
        private static VuiParameters ParseVuiParameters(int spsMaxSubLayersMinus1, BitSequenceReader bitSequenceReader)
        {
            // if isn't specified not signalled or unknown => H265VuiParameters will be equal to Unspecified.
            H265AspectRatio aspectRatio = H265AspectRatio.Unspecified;
            // Both stay null unless aspect_ratio_idc selects the extended SAR, in which case both
            // are read.
            uint? sarWidth = null;
            uint? sarHeight = null;

            // defaults according to the standard
            ushort minSpatialSegmentationIdc = 0; // general_min_spatial_segmentation_idc
            ColorPrimaries colorPrimaries = ColorPrimaries.Unspecified;
            TransferCharacteristics transferCharacteristics = TransferCharacteristics.Unspecified;
            MatrixCoefficient matrixCoefficient = MatrixCoefficient.Unspecified;
            // Applies when video_signal_type_present_flag is 0 and no range flag is coded.
            ColorRange colorRange = ColorRange.Limited;

            // Rec. ITU-T H.265 (08/2021), 7.3.2.1.1
            byte aspectRatioInfoPresentFlag = bitSequenceReader.ReadByte(1);
            if (IsTrue(aspectRatioInfoPresentFlag))
            {
                // Aspect_ratio_idc
                aspectRatio = GetH265AspectRatio(bitSequenceReader.ReadByte(8));

                // Only the extended SAR value is followed by explicit 16-bit width and height
                // fields; any other idc has no extra bits.
                if (aspectRatio == H265AspectRatio.RatioExtendedSar)
                {
                    // sar_width and sar_height
                    sarWidth = bitSequenceReader.ReadUInt(16);
                    sarHeight = bitSequenceReader.ReadUInt(16);
                }
            }

            byte overscanInfoPresentFlag = bitSequenceReader.ReadByte(1);
            if (IsTrue(overscanInfoPresentFlag))
            {
                bitSequenceReader.Step(1); // overscan_appropriate_flag
            }

            byte videoSignalTypePresentFlag = bitSequenceReader.ReadByte(1);
            if (IsTrue(videoSignalTypePresentFlag))
            {
                bitSequenceReader.Step(3); // video_format
                // The raw one-bit video_full_range_flag is cast to ColorRange, so the mapping
                // relies on the enum's numeric values.
                colorRange = (ColorRange)bitSequenceReader.ReadByte(1); // video_full_range_flag

                byte colourDescriptionPresentFlag = bitSequenceReader.ReadByte(1);
                // The three 8-bit colour fields are cast directly to their enums without range
                // checks.
                if (IsTrue(colourDescriptionPresentFlag))
                {
                    // colour_primaries
                    colorPrimaries = (ColorPrimaries)bitSequenceReader.ReadByte(8);

                    // transfer_characteristics
                    transferCharacteristics = (TransferCharacteristics)bitSequenceReader.ReadByte(8);

                    // matrix_coefficients
                    matrixCoefficient = (MatrixCoefficient)bitSequenceReader.ReadByte(8);
                }
            }

            byte chromaLocationPresentFlag = bitSequenceReader.ReadByte(1);
            if (IsTrue(chromaLocationPresentFlag))
            {
                bitSequenceReader.ReadUnsignedExpGolomb(); // chroma_sample_loc_type_top_field
                bitSequenceReader.ReadUnsignedExpGolomb(); // chroma_sample_loc_type_bottom_field
            }

            // These three flags are always present in VUI and carry nothing kept.
            bitSequenceReader.Step(1); // neutral_chroma_indication_flag
            bitSequenceReader.Step(1); // field_seq_flag
            bitSequenceReader.Step(1); // frame_field_info_present_flag

            byte defaultDisplayWindowFlag = bitSequenceReader.ReadByte(1);
            // The four default display window offsets are skipped and do not affect the reported
            // resolution; only the conformance window crops.
            if (IsTrue(defaultDisplayWindowFlag))
            {
                bitSequenceReader.ReadUnsignedExpGolomb(); // def_disp_win_left_offset
                bitSequenceReader.ReadUnsignedExpGolomb(); // def_disp_win_right_offset
                bitSequenceReader.ReadUnsignedExpGolomb(); // def_disp_win_top_offset
                bitSequenceReader.ReadUnsignedExpGolomb(); // def_disp_win_bottom_offset
            }

            byte vuiTimingInfoPresentFlag = bitSequenceReader.ReadByte(1);
            if (IsTrue(vuiTimingInfoPresentFlag))
            {
                // vui_num_units_in_tick and vui_time_scale are fixed 32-bit fields, so frame
                // timing is not extracted.
                bitSequenceReader.Step(32); // vui_num_units_in_tick
                bitSequenceReader.Step(32); // vui_time_scale

                byte vuiPocProportionalToTimingFlag = bitSequenceReader.ReadByte(1);
                if (IsTrue(vuiPocProportionalToTimingFlag))
                {
                    bitSequenceReader.ReadUnsignedExpGolomb(); // vui_num_ticks_poc_diff_one_minus1
                }

                byte vuiHrdParametersPresentFlag = bitSequenceReader.ReadByte(1);
                if (IsTrue(vuiHrdParametersPresentFlag))
                {
                    // VUI HRD parameters always include the common information, hence true.
                    ParseHrdParameters(true, spsMaxSubLayersMinus1, bitSequenceReader);
                }
            }

            // Clause 7.4.3.1 eq. (E-105)
            byte bitstreamRestrictionFlag = bitSequenceReader.ReadByte(1);
            // min_spatial_segmentation_idc is the only kept field here; it stays 0 when the
            // restriction block is absent.
            if (IsTrue(bitstreamRestrictionFlag))
            {
                bitSequenceReader.Step(1); // tiles_fixed_structure_flag
                bitSequenceReader.Step(1); // motion_vectors_over_pic_boundaries_flag
                bitSequenceReader.Step(1); // restricted_ref_pic_lists_flag
                minSpatialSegmentationIdc = (ushort)bitSequenceReader.ReadUnsignedExpGolomb(); // min_spatial_segmentation
                bitSequenceReader.ReadUnsignedExpGolomb(); // max_bytes_per_pic_denom
                bitSequenceReader.ReadUnsignedExpGolomb(); // max_bits_per_min_cu_denom
                bitSequenceReader.ReadUnsignedExpGolomb(); // log2_max_mv_length_horizontal
                bitSequenceReader.ReadUnsignedExpGolomb(); // log2_max_mv_length_vertical
            }

            return new VuiParameters(aspectRatio, sarWidth, sarHeight, minSpatialSegmentationIdc, new ColorDescription(colorPrimaries, transferCharacteristics, matrixCoefficient, colorRange));
        }
        
        /// <summary>
        /// cpbCnt is cpb_cnt_minus1, so the inclusive loop reads cpbCnt + 1 entries. Example:
        /// cpbCnt = 1 without sub-picture parameters reads 2 × (ue + ue + 1 bit).
        /// </summary>
        private static void ParseSubLayerHrdParameters(int cpbCnt, bool isSubPicHrdParamsPresentFlagSet, BitSequenceReader bitSequenceReader)
        {
            // ITU-T, H.265 7.3.3. Reserved, only read for data alignment
            for (int i = 0; i <= cpbCnt; i++)
            {
                bitSequenceReader.ReadUnsignedExpGolomb(); // bit_rate_value_minus1[ i ]
                bitSequenceReader.ReadUnsignedExpGolomb(); // cpb_size_value_minus1[ i ]

                // The sub-picture rate and size pair is present only when
                // sub_pic_hrd_params_present_flag was set in the common part.
                if (isSubPicHrdParamsPresentFlagSet)
                {
                    bitSequenceReader.ReadUnsignedExpGolomb(); // cpb_size_du_value_minus1[ i ]
                    bitSequenceReader.ReadUnsignedExpGolomb(); // bit_rate_du_value_minus1[ i ]
                }

                bitSequenceReader.Step(1); // cbr_flag[ i ]
            }
        }
        
        private static void ParseHrdParameters(
            bool commonInfPresentFlag,
            int maxNumSubLayersMinus1,
            BitSequenceReader bitSequenceReader)
        {
            // When the common part is not read, both flags stay 0 and no sub-layer HRD tables are
            // parsed in the loop below.
            byte nalHrdParametersPresentFlag = 0, vclHrdParametersPresentFlag = 0;
            bool isSubPicHrdParamsPresentFlagSet = false;

            if (commonInfPresentFlag)
            {
                nalHrdParametersPresentFlag = bitSequenceReader.ReadByte(1);
                vclHrdParametersPresentFlag = bitSequenceReader.ReadByte(1);

                if (IsTrue(nalHrdParametersPresentFlag) || IsTrue(vclHrdParametersPresentFlag))
                {
                    byte subPicHrdParamsPresentFlag = bitSequenceReader.ReadByte(1);
                    isSubPicHrdParamsPresentFlagSet = IsTrue(subPicHrdParamsPresentFlag);
                    if (isSubPicHrdParamsPresentFlagSet)
                    {
                        // These four fields total 19 bits and exist only with sub-picture HRD
                        // parameters.
                        bitSequenceReader.Step(8); // tick_divisor_minus2
                        bitSequenceReader.Step(5); // du_cpb_removal_delay_increment_length_minus1
                        bitSequenceReader.Step(1); // sub_pic_cpb_params_in_pic_timing_sei_flag
                        bitSequenceReader.Step(5); // dpb_output_delay_du_length_minus1
                    }
                    bitSequenceReader.Step(4); // bit_rate_scale
                    bitSequenceReader.Step(4); // cpb_size_scale

                    if (isSubPicHrdParamsPresentFlagSet)
                        bitSequenceReader.Step(4); // cpb_size_du_scale

                    bitSequenceReader.Step(5); // initial_cpb_removal_delay_length_minus1
                    bitSequenceReader.Step(5); // au_cpb_removal_delay_length_minus1
                    bitSequenceReader.Step(5); // dpb_output_delay_length_minus1
                }
            }

            // Runs maxNumSubLayersMinus1 + 1 times, one pass per sub-layer.
            for (int i = 0; i <= maxNumSubLayersMinus1; i++)
            {
                byte fixedPicRate = bitSequenceReader.ReadByte(1);

                // fixed_pic_rate_within_cvs_flag is inferred to be 1 when
                // fixed_pic_rate_general_flag is 1, so it is read only when the general flag is 0.
                byte fixedPicRateWithinCvsFlag = 1;
                if (!IsTrue(fixedPicRate))
                {
                    fixedPicRateWithinCvsFlag = bitSequenceReader.ReadByte(1);
                }

                // Read only when the rate is not fixed within the CVS; otherwise it stays 0, so
                // cpb_cnt_minus1 is then always read.
                byte lowDelayHrdFlag = 0;
                if (IsTrue(fixedPicRateWithinCvsFlag))
                {
                    bitSequenceReader.ReadUnsignedExpGolomb(); // elemental_duration_in_tc_minus1[ i ]
                }
                else
                {
                    lowDelayHrdFlag = bitSequenceReader.ReadByte(1);
                }

                int cpbCntMinus1 = 0;
                // Rec. ITU-T H.265 (08/2021), 7.4.3.2.1
                if (!IsTrue(lowDelayHrdFlag))
                {
                    ulong cpbCntMinus1Value = bitSequenceReader.ReadUnsignedExpGolomb();
                    // 31 is the largest allowed cpb_cnt_minus1, bounding the per-CPB loops to 32
                    // entries.
                    if (cpbCntMinus1Value > 31)
                        throw new MediaExceptions.GeneralMediaException($"Invalid cpb_cnt_minus1: {cpbCntMinus1Value}");

                    cpbCntMinus1 = (int)cpbCntMinus1Value;
                }
                
                // Clause E.3.2, eq. (E-55)
                if(IsTrue(nalHrdParametersPresentFlag))
                    ParseSubLayerHrdParameters(cpbCntMinus1, isSubPicHrdParamsPresentFlagSet, bitSequenceReader);

                // NAL and VCL tables share the same layout and CPB count, each parsed only if its
                // presence flag was set.
                if (IsTrue(vclHrdParametersPresentFlag))
                    ParseSubLayerHrdParameters(cpbCntMinus1, isSubPicHrdParamsPresentFlagSet, bitSequenceReader);
            }
        }
        
        /// <summary>
        /// Parses st_ref_pic_set(stRpsIdx) and appends that set's NumDeltaPocs to numDeltaPocs,
        /// which the caller must supply already holding entries for indices 0 to stRpsIdx - 1.
        /// </summary>
        private static void ParseNumShortTermRefPicSets(int stRpsIdx, int numShortTermRefPicSets, List<int> numDeltaPocs, BitSequenceReader bitSequenceReader)
        {
            byte interRefPicSetPredictionFlag = 0;
            // Set 0 has no earlier set to predict from, so its prediction flag is not coded and
            // stays 0.
            if (stRpsIdx != 0)
            {
                interRefPicSetPredictionFlag = bitSequenceReader.ReadByte(1);
            }

            if (IsTrue(interRefPicSetPredictionFlag))
            {
                int deltaIdxMinus1 = 0;

                // Clause 7.4.8
                if (stRpsIdx == numShortTermRefPicSets)
                {
                    // Within the SPS loop stRpsIdx stays below the count, so deltaIdxMinus1 keeps
                    // its value 0 (the inferred value) and the reference set is the immediately
                    // preceding one.
                    deltaIdxMinus1 = (int) bitSequenceReader.ReadUnsignedExpGolomb();
                }

                bitSequenceReader.Step(1); // delta_rps_sign
                bitSequenceReader.ReadUnsignedExpGolomb(); // abs_delta_rps_minus1[ stRpsIdx ]
                
                // Clause 7.4.8
                int deltaRpsIdx = stRpsIdx - (deltaIdxMinus1 + 1);

                // Clause 7.4.8; use_delta_flag is inferred to be 1 when it is not read
                int count = 0;
                // The inclusive bound gives NumDeltaPocs + 1 entries. use_delta_flag is read only
                // when used_by_curr_pic_flag is 0, through the short-circuit. Example: reference
                // NumDeltaPocs 2 → 3 entries; bits 1 | 0 1 | 0 0 yield count 2.
                for (int j = 0; j <= numDeltaPocs[deltaRpsIdx]; j++)
                {
                    byte usedByCurrPicFlag = bitSequenceReader.ReadByte(1);
                    if (IsTrue(usedByCurrPicFlag) || IsTrue(bitSequenceReader.ReadByte(1)))
                    {
                        count++;
                    }
                }

                // Appended rather than indexed, which matches index order as long as sets are
                // parsed sequentially.
                numDeltaPocs.Add(count);
            }
            else
            {
                // Clause 7.4.8
                ulong numNegativePics = bitSequenceReader.ReadUnsignedExpGolomb();
                ulong numPositivePics = bitSequenceReader.ReadUnsignedExpGolomb();

                // Clause 7.4.8: both counts are bounded by sps_max_dec_pic_buffering_minus1, which is less than 16
                if (numNegativePics > 15 || numPositivePics > 15)
                    throw new MediaExceptions.GeneralMediaException($"Invalid num_negative_pics/num_positive_pics: {numNegativePics}, {numPositivePics}");
                
                // The bound of 15 checked above limits each loop to 15 iterations and keeps the
                // int casts exact.
                for (int i = 0; i < (int) numNegativePics; i++)
                {
                    bitSequenceReader.ReadUnsignedExpGolomb(); // delta_poc_s0_minus1
                    bitSequenceReader.Step(1); // used_by_curr_pic_s0_flag[ i ]
                }

                // Same layout as the negative pictures: ue(v) delta followed by a one-bit used
                // flag.
                for (int i = 0; i < (int) numPositivePics; i++)
                {
                    bitSequenceReader.ReadUnsignedExpGolomb(); // delta_poc_s1_minus1[ i ]
                    bitSequenceReader.Step(1); // used_by_curr_pic_s1_flag[ i ]
                }

                // Clause 7.4.8
                numDeltaPocs.Add((int)(numNegativePics + numPositivePics));
            }
        }
        
        // Rec. ITU-T H.265 (04/2015); Clauses 7.3.3.1, general_profile_space through general_profile_compatibility_flag[ j ]
        private static ProfileTierLevel ParseProfileTierLevel(
            bool profilePresentFlag,
            int maxNumSubLayersMinus1,
            BitSequenceReader bitSequenceReader)
        {
            // These defaults apply only when the general profile part is not coded.
            bool generalTierFlag = false;
            H265ProfileIdc profileIdc = H265ProfileIdc.Main;
            uint generalProfileCompatibilityFlags = 0;

            if (profilePresentFlag)
            {
                // general_profile_space
                bitSequenceReader.Step(2);

                // general_tier_flag
                generalTierFlag = bitSequenceReader.ReadBit();

                // general_profile_idc is 5 bits, which gives 0 to 31.
                byte generalProfileIdc = bitSequenceReader.ReadByte(5);

                // The 32 compatibility flags are read as one value and kept for the configuration
                // data.
                generalProfileCompatibilityFlags = bitSequenceReader.ReadUInt(32);
                // Throws for anything that is neither Main nor marked Main-compatible, so
                // unsupported streams fail during profile parsing.
                profileIdc = GetProfile(generalProfileIdc, generalProfileCompatibilityFlags);

                // Skip bit general_progressive_source_flag through general_frame_only_constraint_flag
                bitSequenceReader.Step(4);

                // general_reserved_zero_43bits
                bitSequenceReader.Step(43);

                // general_inbld_flag/general_1_level
                bitSequenceReader.Step(1);
            }

            // general_level_idc is coded whether or not the profile part is present.
            byte generalLevelIdc = bitSequenceReader.ReadByte(8);
            
            // sub_layerProfile_present_flag and sub_layer_level_present_flag
            List<byte> sub_layer_profile_present_flags = new List<byte>();
            List<byte> sub_layer_level_present_flags = new List<byte>();
            // Flags are collected for sub-layers 0 to maxNumSubLayersMinus1 - 1 first, because the
            // alignment bits sit between them and the per-sub-layer data.
            for (int i = 0; i < maxNumSubLayersMinus1; i++)
            {
                sub_layer_profile_present_flags.Add(bitSequenceReader.ReadByte(1));
                sub_layer_level_present_flags.Add(bitSequenceReader.ReadByte(1));
            }

            // Pads the flag pairs out to eight slots. Example: maxNumSubLayersMinus1 = 2 gives 2 ×
            // 2 flag bits plus 6 × 2 reserved bits, 16 bits in all.
            if (maxNumSubLayersMinus1 > 0)
            {
                // reserved_zero_2bits
                for (int i = maxNumSubLayersMinus1; i < 8; i++)
                    bitSequenceReader.Step(2);
            }

            // A present sub-layer profile takes 8 + 32 + 4 + 43 + 1 = 88 bits and a present level
            // takes 8; neither is kept.
            for (int i = 0; i < maxNumSubLayersMinus1; i++)
            {
                if (IsTrue(sub_layer_profile_present_flags[i]))
                {
                    bitSequenceReader.Step(8); // sub_layer_profile_space through sub_layer_profile_idc[ i ]
                    bitSequenceReader.Step(32); // sub_layer_profile_compatibility_flag[ i ]
                    bitSequenceReader.Step(4); // sub_layer_progressive_source_flag through sub_layer_frame_only_constraint_flag
                    bitSequenceReader.Step(43); // sub_layer_reserved_zero_43bits
                    bitSequenceReader.Step(1); // sub_layer_inbld_flag/sub_layer_1_level_flag
                }
                if (IsTrue(sub_layer_level_present_flags[i]))
                {
                    bitSequenceReader.Step(8); // sub_layer_level_idc
                }
            }

            return new ProfileTierLevel(generalTierFlag, profileIdc, generalProfileCompatibilityFlags, generalLevelIdc);
        }

        /// <summary>
        /// Carries only the general-layer values that reach H265ConfigurationData.
        /// </summary>
        private class ProfileTierLevel
        {
            public ProfileTierLevel(bool generalTierFlag, H265ProfileIdc profileIdc, uint generalProfileCompatibilityFlags, byte generalLevelIdc)
            {
                GeneralTierFlag = generalTierFlag;
                ProfileIdc = profileIdc;
                GeneralLevelIdc = generalLevelIdc;
                GeneralProfileCompatibilityFlags = generalProfileCompatibilityFlags;
            }

            public bool GeneralTierFlag { get; }
            public H265ProfileIdc ProfileIdc { get; }
            
            public uint GeneralProfileCompatibilityFlags { get; }
            
            public byte GeneralLevelIdc { get; }
        }

        // Rec. ITU-T H.265 (04/2015), Clause 7.3.4 Scaling list data syntax
        private static void ParseScalingListData(BitSequenceReader bitSequenceReader)
        {
            // Rec. ITU-T H.265 (04/2015) Clause 7.4.5, eq. (7-42)
            for (int sizeId = 0; sizeId < 4; sizeId++)
            {
                // For 32x32 lists (sizeId 3) the step of 3 visits only matrixId 0 and 3; other
                // sizes visit all six.
                int step = (sizeId == 3) ? 3 : 1;

                // Rec. ITU-T H.265 (04/2015) Clause 7.4.5, eq. (7-42)
                for (int matrixId = 0; matrixId < 6; matrixId += step)
                {
                    byte scalingListPredModeFlag = bitSequenceReader.ReadByte(1);
                    if (!IsTrue(scalingListPredModeFlag))
                    {
                        // Predicted lists code only scaling_list_pred_matrix_id_delta and carry no
                        // coefficients.
                        bitSequenceReader.ReadUnsignedExpGolomb(); // scaling_list_pred_matrix_id_delta[sizeId][matrixId]
                    }
                    else
                    {
                        // coefNum = min(64, 1 << (4 + 2·sizeId)): sizeId 0 gives 16, sizeId 1
                        // gives 64, and sizeIds 2 and 3 (256 and 1024) are capped at 64.
                        int pow = 4 + (sizeId << 1);
                        int twoPow = 1 << pow;
                        int coefNum = Math.Min(64, twoPow);

                        // Rec. ITU-T H.265 v4 (04/2015) clause 7.3.4 Scaling list data syntax, eq. (47)
                        if (sizeId > 1)
                        {
                            // A separate DC coefficient exists only for 16x16 and 32x32 lists, so
                            // sizeId 0 and 1 skip it.
                            bitSequenceReader.ReadSignedExpGolomb(); // scaling_list_dc_coef_16x16[matrixId] or scaling_list_dc_coef_32x32[matrixId]
                        }

                        // Rec. ITU-T H.265 v4 (04/2015) clause 7.3.4 Scaling list data syntax, eq. (47)
                        for (int i = 0; i < coefNum; i++)
                        {
                            // Rec. ITU-T H.265 v4 (04/2015), Clause 7.3.4 Scaling list data syntax, eq. (48)
                            bitSequenceReader.ReadSignedExpGolomb(); // scaling_list_delta_coef
                        }
                    }
                }
            }
        }

        // Rec. ITU-T H.265 (04/2015)
        // Table 4 - Conversion of chroma_format_idc to ChromaArrayType
        private static byte GetChromaFormatIdc(BitSequenceReader bitSequenceReader)
        {
            // Valid values are 0 (monochrome) through 3 (4:4:4).
            uint chromaFormatIdc = (uint) bitSequenceReader.ReadUnsignedExpGolomb();
            if (chromaFormatIdc > 3)
                throw new MediaExceptions.GeneralMediaException($"Invalid chromaFormatIdc: {chromaFormatIdc}");

            return (byte) chromaFormatIdc;
        }

        // See Rec. ITU-T H.265 (04/2015) E.2.1 VUI parameters semantics, table E-1
        private static H265AspectRatio GetH265AspectRatio(byte aspectRatioIdc)
        {
            // A direct cast; idc values without a named member fall through to the default 1:1
            // case in GetPixelAspectRatio.
            return (H265AspectRatio) aspectRatioIdc;
        }

        private static H265ProfileIdc GetProfile(byte generalProfileIdc, uint generalProfileCompatibilityFlag)
        {
            // The mask keeps the 5 profile bits; value 1 is the Main profile.
            bool mainProfile = ((generalProfileIdc) & 31) == 1;

            // Compatible with all main profiles
            uint compatibleWithAll = (uint) Convert.ToInt32(Math.Pow(2 /* bits */, 30));
            // Tests bit 30 (0x40000000) of the compatibility word. Example: generalProfileIdc 2
            // with flags 0x60000000 passes as Main, and with 0x20000000 it throws.
            uint compatibilityCheck = (generalProfileCompatibilityFlag & compatibleWithAll);

            if (mainProfile || compatibilityCheck == compatibleWithAll)
            {
                return H265ProfileIdc.Main;
            }

            throw new MediaExceptions.GeneralMediaException("Only Main profile is supported by this implementation. " +
                                                            $"general_profile_idc = '{generalProfileIdc}', general_profile_compatibility_flag = '{generalProfileCompatibilityFlag}'");
        }

        /// <summary>
        /// Builds the all-ones value for numberOfBits and compares for equality, so a multi-bit
        /// field is true only when every bit is set. Example: numberOfBits 5 sums 1 + 2 + 4 + 8 +
        /// 16 = 31; with the default 1 bit, only 1 is true.
        /// </summary>
        private static bool IsTrue(byte byteData, int numberOfBits = 1)
        {
            Parameter.Requires(numberOfBits >= 1);
            Parameter.Requires(numberOfBits <= 8);

            int value = 0;

            for (int i = 0; i < numberOfBits; i++)
            {
                value += Convert.ToInt32(Math.Pow(2 /* bits */, i));
            }

            return byteData == value;
        }

        
        // Rec. ITU-T H.265 (04/2015), Eqs. (7-20), (7-21), (7-22), (7-23), (7-24) and (7-25)
        private static void DerivePictureFormatTerms(uint chromaFormatIdc, out ulong subWidthC, out ulong subHeightC)
        {
            // SubWidthC and SubHeightC per chroma format: 0 (monochrome) and 3 (4:4:4) are 1 and
            // 1, 1 (4:2:0) is 2 and 2, and 2 (4:2:2) is 2 and 1.
            switch (chromaFormatIdc)
            {
                case 0:
                    subWidthC = 1;
                    subHeightC = 1;
                    break;
                case 1:
                    subWidthC = 2;
                    subHeightC = 2;
                    break;
                case 2:
                    subWidthC = 2;
                    subHeightC = 1;
                    break;
                case 3:
                    subWidthC = 1;
                    subHeightC = 1;
                    break;
                default:
                    throw new MediaExceptions.GeneralMediaException($"Unrecognized chroma_format_idc: {chromaFormatIdc}");
            }
        }
        
        private static AspectRatio GetPixelAspectRatio(VuiParameters vuiParameters)
        {
            // Rec. ITU-T H.265 (04/2015), E.2.1; Table E-1 - Interpretation of sample aspect ratio indicator
            switch (vuiParameters.AspectRatio)
            {
                // An unspecified ratio is treated as square pixels, so the sensor ratio equals the
                // cropped width to height.
                case H265AspectRatio.Unspecified:
                    return new AspectRatio(1, 1);
                case H265AspectRatio.Ratio1X1:
                    return new AspectRatio(1, 1);
                case H265AspectRatio.Ratio12X11:
                    return new AspectRatio(12, 11);
                case H265AspectRatio.Ratio10X11:
                    return new AspectRatio(10, 11);
                case H265AspectRatio.Ratio16X11:
                    return new AspectRatio(16, 11);
                case H265AspectRatio.Ratio40X33:
                    return new AspectRatio(40, 33);
                case H265AspectRatio.Ratio24X11:
                    return new AspectRatio(24, 11);
                case H265AspectRatio.Ratio20X11:
                    return new AspectRatio(20, 11);
                case H265AspectRatio.Ratio32X11:
                    return new AspectRatio(32, 11);
                case H265AspectRatio.Ratio80X33:
                    return new AspectRatio(80, 33);
                case H265AspectRatio.Ratio18X11:
                    return new AspectRatio(18, 11);
                case H265AspectRatio.Ratio15X11:
                    return new AspectRatio(15, 11);
                case H265AspectRatio.Ratio64X33:
                    return new AspectRatio(64, 33);
                case H265AspectRatio.Ratio160X99:
                    return new AspectRatio(160, 99);
                case H265AspectRatio.Ratio4X3:
                    return new AspectRatio(4, 3);
                case H265AspectRatio.Ratio3X2:
                    return new AspectRatio(3, 2);
                case H265AspectRatio.Ratio2X1:
                    return new AspectRatio(2, 1);
                // SarWidth and SarHeight are always set by the VUI parser for this idc, so
                // GetValueOrDefault returns the coded sar_width and sar_height.
                case H265AspectRatio.RatioExtendedSar:
                    uint width = vuiParameters.SarWidth.GetValueOrDefault();
                    uint height = vuiParameters.SarHeight.GetValueOrDefault();
                    return new AspectRatio(width, height);
                // Any other idc, including reserved ones, is treated as square pixels.
                default:
                    return new AspectRatio(1, 1); //default to Unspecified
             }
         }

        private static H265NalUnitType GetNalUnitType(DataSpan parameterSet)
        {
            // In the two-byte H.265 NAL header, bits 1 to 6 of the first byte hold nal_unit_type.
            // Example: header byte 0x42 masks to 0x42 and shifts to 33, the SPS type.
            return (H265NalUnitType) ((parameterSet[0] & 0x7E) >> 1);
        }
        
        /// <summary>
        /// Used only inside this service to move VUI results from ParseVuiParameters to
        /// GetH265Configuration.
        /// </summary>
        private class VuiParameters
        {
            /// <summary>
            /// Defaults for a stream without VUI: unspecified aspect, no SAR size, min spatial
            /// segmentation 0 and a default ColorDescription.
            /// </summary>
            public VuiParameters() : this(H265AspectRatio.Unspecified, null, null, 0, new ColorDescription())
            {
            }

            public VuiParameters(H265AspectRatio aspectRatio, uint? sarWidth, uint? sarHeight, ushort minSpatialSegmentationIdc, ColorDescription colorDescription)
            {
                AspectRatio = aspectRatio;
                SarWidth = sarWidth;
                SarHeight = sarHeight;
                MinSpatialSegmentationIdc = minSpatialSegmentationIdc;
                ColorDescription = colorDescription;
            }

            public H265AspectRatio AspectRatio { get; }
            
            public uint? SarWidth { get; }
            
            public uint? SarHeight { get; }
            
            public ushort MinSpatialSegmentationIdc { get; }
            
            public ColorDescription ColorDescription { get; }
        }
    }
}
