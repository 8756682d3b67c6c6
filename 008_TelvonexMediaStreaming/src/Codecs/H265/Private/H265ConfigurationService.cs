/*
 * Parses an H.265 sequence parameter set into an H265Configuration holding the cropped picture
 * size, pixel aspect ratio, profile and general level. The public GetH265Configuration first turns
 * the NAL unit into raw payload bytes through NalUnitUtility. It then walks the SPS syntax in
 * bitstream order with one BitSequenceReader that every private parser advances, so the calls must
 * stay in this order and each must consume exactly its field's bits. Most fields are read only to
 * move past them. The kept values are combined by the private GetH265Configuration overload, which
 * applies conformance window cropping and maps the aspect ratio. Out-of-range counts, unknown
 * chroma formats and profiles other than Main end in MediaException.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Telvonex.MediaStreaming.Codecs.H265.Private
{
    internal class H265ConfigurationService : IH265ConfigurationService
    {
        /// <summary>
        /// Parses encoding parameters and image properties from an H.265 sequence parameter set (SPS).
        /// </summary>
        /// <param name="sequenceParameterSet"> H.265 sequence parameter set. </param>
        /// <returns> H.265 encoding parameters and image properties. </returns>
        public H265Configuration GetH265Configuration(DataSpan sequenceParameterSet)
        {
            // Drops the two-byte NAL unit header and removes emulation prevention bytes, so the
            // reader sees the payload bits as coded.
            IReadOnlyList<byte> encapsulatedSequenceByteSequencePayloadData = NalUnitUtility.GetRawByteSequencePayloadData(sequenceParameterSet);
            // Bit offset where the trailing stop bit begins; used below by the extension data loop
            // and to size the final skip.
            uint trailingBitsStartPosition = H265ByteParser.GetTrailingBitsStartPosition(encapsulatedSequenceByteSequencePayloadData);
            BitSequenceReader bitSequenceReader = new BitSequenceReader(encapsulatedSequenceByteSequencePayloadData.ToArray());

            // sps_video_parameter_set_id
            bitSequenceReader.Step(4);

            // Parsing from start of rbsp data in 7.3.2.2 (H.265)

            int spsMaxSubLayersMinus1 = bitSequenceReader.ReadByte(3);                          // u(3)         = 0
                                                                                                // sps_max_sub_layers_minus1
            bitSequenceReader.Step(1);                                                          // u(1)         = 1
                                                                                                // sps_temporal_id_nesting_flag

            ProfileTierLevel profileTierLevel = ParseProfileTierLevel(true, spsMaxSubLayersMinus1, bitSequenceReader);

            // The SPS id is read only to advance past it; its value is not kept.
            bitSequenceReader.ReadUnsignedExpGolomb();                      // ue(v)        = 0
                                                                            // sps_seq_parameter_set_id

            uint chromaFormatIdc = GetChromaFormatIdc(bitSequenceReader);

            // separate_colour_plane_flag is coded only for chroma_format_idc 3 (4:4:4); it is
            // stepped over and plays no part in the cropping terms.
            if (chromaFormatIdc == 0X03)
            {
                bitSequenceReader.Step(1);                                          // u(1)         = 0
                                                                                    //  separate_colour_plane_flag
            }

            // Width and height are the coded luma sizes before the conformance window is removed;
            // cropping happens later in CalculateCropping.
            ulong picWidthInLumaSamples = bitSequenceReader.ReadUnsignedExpGolomb();        // ue(v)
                                                                                            // pic_width_in_luma_samples
            ulong picHeightInLumaSamples = bitSequenceReader.ReadUnsignedExpGolomb();       // ue(v)       = 1280
                                                                                            // pic_height_in_luma_samples

            byte confWinFlag = bitSequenceReader.ReadByte(1);                               // u(1)         = 0
                                                                                            // conformance_window_flag

            ulong confWinLeftOffset = 0;
            // Offsets default to zero, so when the conformance window flag is 0 the coded size is
            // reported unchanged.
            ulong confWinRightOffset = 0;
            ulong confWinTopOffset = 0;
            ulong confWinBottomOffset = 0;

            // IsTrue with its default width of one bit is true only for the value 1.
            if (IsTrue(confWinFlag))
            {
                // These offsets are scaled by SubWidthC or SubHeightC in CalculateCropping, not
                // used as luma samples directly.
                confWinLeftOffset = bitSequenceReader.ReadUnsignedExpGolomb();      // ue(v)        = 0
                                                                                    // conf_winown_left_offset
                confWinRightOffset = bitSequenceReader.ReadUnsignedExpGolomb();     // ue(v)        = 0
                                                                                    // conf_windown_right_offset
                confWinTopOffset = bitSequenceReader.ReadUnsignedExpGolomb();       // ue(v)        = 0
                                                                                    // conf_windown_top_offset
                confWinBottomOffset = bitSequenceReader.ReadUnsignedExpGolomb();    // ue(v)        = 0
                                                                                    // conf_windown_down_offset
            }

            // Bit depths are skipped; the reported bits per pixel is fixed at 24 later, whatever
            // these values are.
            bitSequenceReader.ReadUnsignedExpGolomb();                      // ue(v)        = 0
                                                                            // bit_depth_luma_minus8 
            bitSequenceReader.ReadUnsignedExpGolomb();                      // ue(v)        = 0
                                                                            // bit_depth_chroma_minus8 
            uint log2MaxPicOrderCntLsbMinus4 = (uint)ReadBoundedUnsignedExpGolomb(bitSequenceReader, 12, "log2_max_pic_order_cnt_lsb_minus4"); // ue(v)        = 4
                                                                                                // log2_max_pic_order_cnt_lsb_minus4 

            bool subLayerOrderingInfoPresentFlag = IsTrue(bitSequenceReader.ReadByte(1), 1);    // u(1)
                                                                                                // sps_sub_layer_ordering_info_present_flag 
            int start = subLayerOrderingInfoPresentFlag ? 0 : spsMaxSubLayersMinus1;
            // When the ordering flag is 0 only the highest sub-layer's values are coded: with
            // spsMaxSubLayersMinus1 = 2 the loop runs once for i = 2, and with the flag set it
            // runs three times for i = 0, 1, 2.
            for (int i = start; i <= spsMaxSubLayersMinus1; i++)
            {
                bitSequenceReader.ReadUnsignedExpGolomb();                                      // ue(v)
                                                                                                // sps_max_dec_pic_buffering_minus1[i] = guess{4, 0, 4}
                bitSequenceReader.ReadUnsignedExpGolomb();                                      // ue(v)
                                                                                                // sps_max_num_reorder_pics[i] = guess{4, 0, 4}
                bitSequenceReader.ReadUnsignedExpGolomb();                                      // ue(v)
                                                                                                // sps_max_latency_increase_plus1[i] = guess{4, 0, 4}
            }

            // min/max CU/TU size info
            bitSequenceReader.ReadUnsignedExpGolomb();                                          // ue(v)
                                                                                                // log2_min_luma_coding_block_size_minus3 = 0
            bitSequenceReader.ReadUnsignedExpGolomb();                                          // ue(v)
                                                                                                // log2_diff_max_min_luma_coding_block_size = 1
            bitSequenceReader.ReadUnsignedExpGolomb();                                          // ue(v)
                                                                                                // log2_min_transform_block_size_minus2 = 0
            bitSequenceReader.ReadUnsignedExpGolomb();                                          // ue(v)
                                                                                                // log2_diff_max_min_transform_block_size = 3
            bitSequenceReader.ReadUnsignedExpGolomb();                                          // ue(v)
                                                                                                // max_transform_hierarchy_depth_intra = 1
            bitSequenceReader.ReadUnsignedExpGolomb();                                          // ue(v)
                                                                                                // max_transform_hierarchy_depth_inter = 1

            // coding tools
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))                                       // u(1)
            {                                                                                   // scaling_list_enabled_flag
                // Scaling list data is parsed only when it is explicitly present; otherwise no
                // bits for it follow here.
                if (IsTrue(bitSequenceReader.ReadByte(1), 1))                                   // u(1)
                {                                                                               // sps_scaling_list_data_present_flag
                    ParseScalingListData(bitSequenceReader);
                }
            }
            // The AMP and SAO flags are one bit each and do not affect the returned configuration.
            bitSequenceReader.Step(1);     // u(1)
                                           // amp_enable_flag

            bitSequenceReader.Step(1);     // u(1)
                                           // sample_adaptive_offset_enabled_flag 

            if (IsTrue(bitSequenceReader.ReadByte(1), 1))   // u(1)
            {                                               // pcm_enabled_flag
                // PCM parameters are two 4-bit fields, two ue(v) values and one flag, read only to
                // move the reader past them.
                bitSequenceReader.Step(4);          // u(4)
                                                    // pcm_sample_bit_depth_luma_minus1
                bitSequenceReader.Step(4);          // u(4)
                                                    // pcm_sample_bit_depth_chroma_minus1

                bitSequenceReader.ReadUnsignedExpGolomb();       // ue(v)
                                                                 // log2_min_pcm_luma_coding_block_size_minus3
                bitSequenceReader.ReadUnsignedExpGolomb();       // ue(v)
                                                                 // log2_diff_max_min_pcm_luma_coding_block_size

                bitSequenceReader.Step(1);              // u(1)
                                                        // pcm_loop_filter_disabled_flag
            }

            // At most 64 reference picture sets are accepted; a larger count throws MediaException
            // before any set is parsed.
            uint numShortTermRefPicSets = (uint)ReadBoundedUnsignedExpGolomb(bitSequenceReader, 64, "num_short_term_ref_pic_sets");   // ue(v)
                                                                                            // num_short_term_ref_pic_sets                                                                                          
            var numRefPics = new List<int>();
            // numRefPics grows by one entry per iteration, so after the loop it holds
            // numShortTermRefPicSets counts.
            for (int stRpsIdx = 0; stRpsIdx < numShortTermRefPicSets; stRpsIdx++)
            {
                // Each set records its reference count for the sets after it. Parsing depends on
                // stRpsIdx, because set 0 never carries the inter-prediction flag.
                ParseNumShortTermRefPicSets(stRpsIdx, (int)numShortTermRefPicSets, numRefPics, bitSequenceReader);
            }

            // long_term_ref_pics_present_flag; when 0 no long-term entries follow.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))    // u(1)
            {                                               // long_term_ref_pics_present_flag
                // Bounded at 32 entries; each entry is a POC LSB field plus a one-bit used flag.
                int numLongTermRefPicsSps = (int)ReadBoundedUnsignedExpGolomb(bitSequenceReader, 32, "num_long_term_ref_pics_sps");     // ue(v)
                for (int i = 0; i < numLongTermRefPicsSps; i++)
                {
                    // The field width is derived as log2_max_pic_order_cnt_lsb_minus4 + 4 bits, so
                    // a value of 4 gives 8 bits and the maximum accepted value of 12 gives 16.
                    bitSequenceReader.ReadULong(log2MaxPicOrderCntLsbMinus4 + 4);         // u(v)
                    // used_by_curr_pic_lt_sps_flag for this entry.
                    bitSequenceReader.Step(1);     // u(1)
                }
            }

            // Temporal MVP and strong intra smoothing flags are stepped over.
            bitSequenceReader.Step(1);     // u(1)
                                           // sps_temporal_mvp_enabled_flag
            bitSequenceReader.Step(1);     // u(1)
                                           // strong_intra_smoothing_enabled_flag

            // Get vui_parameters_presentt_flag (H265 Annex E, E.2.1)
            byte vuiParametersPresentFlag = bitSequenceReader.ReadByte(1);

            // Starts from the default, Unspecified aspect ratio with no SAR, so an SPS without VUI
            // maps to 1:1 in GetPixelAspectRatio.
            VuiParameters vuiParameters = new VuiParameters();
            // VUI parsing needs the sub-layer count because its HRD section loops once per
            // sub-layer.
            if (IsTrue(vuiParametersPresentFlag)) // (=1)
            {
                //Decode VUI parameters (H265 Annex E, E.2.1)
                vuiParameters = ParseVuiParameters(spsMaxSubLayersMinus1, bitSequenceReader);
            }

            // The extension present flag gates four flag fields totalling eight bits; when it is 0
            // they all stay 0 and no extension block is parsed.
            byte spsExtensionPresentFlag = bitSequenceReader.ReadByte(1);
            byte spsRangeExtensionFlag = 0;
            byte spsMultilayerExtensionFlag = 0;
            byte sps3DExtensionFlag = 0;
            byte spsExtensionFlags = 0;
            if (IsTrue(spsExtensionPresentFlag))
            {
                // Read in the order range, multilayer, 3D, then the remaining five bits; the parse
                // blocks below follow the same order.
                spsRangeExtensionFlag = bitSequenceReader.ReadByte(1);
                spsMultilayerExtensionFlag = bitSequenceReader.ReadByte(1);
                sps3DExtensionFlag = bitSequenceReader.ReadByte(1);
                spsExtensionFlags = bitSequenceReader.ReadByte(5);
            }

            // Each extension block is stepped over with a fixed-layout reader and adds nothing to
            // the result.
            if (IsTrue(spsRangeExtensionFlag, 1))
            {
                ParseSpsRangeExtension(bitSequenceReader);
            }

            if (IsTrue(spsMultilayerExtensionFlag, 1))
            {
                ParseSpsMultilayerExtension(bitSequenceReader);
            }

            if (IsTrue(sps3DExtensionFlag, 1))
            {
                ParseSps3DExtension(bitSequenceReader);
            }

            if (IsTrue(spsExtensionFlags, 5))
            {
                // Steps one bit at a time while MoreRbspData reports that the reader has not yet
                // reached the trailing bits.
                while (MoreRbspData((uint)encapsulatedSequenceByteSequencePayloadData.Count, trailingBitsStartPosition, bitSequenceReader))
                {
                    //sps_extension_data_flag
                    bitSequenceReader.Step(1);
                }
            }

            // Count * 8 - trailingBitsStartPosition is the number of bits from the trailing bits
            // start to the payload end; for 20 bytes with trailing bits at bit 155 that is 160 -
            // 155 = 5.
            uint trailingBits = ((uint)encapsulatedSequenceByteSequencePayloadData.Count * 8) - trailingBitsStartPosition;
            // Skip past the stop bit and all zero bits up till the end of the byte
            bitSequenceReader.Step(trailingBits);

            // Output image properties
            return GetH265Configuration(
                picWidthInLumaSamples,
                picHeightInLumaSamples,
                vuiParameters,
                chromaFormatIdc,
                confWinLeftOffset,
                confWinRightOffset,
                confWinTopOffset,
                confWinBottomOffset,
                profileTierLevel);
        }

        /// <summary>
        /// Carries the profile and general level read from profile_tier_level through to the final
        /// configuration.
        /// </summary>
        class ProfileTierLevel
        {
            public ProfileTierLevel(H265ProfileIdc profileIdc, byte generalLevelIdc)
            {
                ProfileIdc = profileIdc;
                GeneralLevelIdc = generalLevelIdc;
            }

            public H265ProfileIdc ProfileIdc { get; }
            public byte GeneralLevelIdc { get; }
        }

        /// <summary>
        /// Holds only the VUI fields the result needs: the aspect ratio indicator and, for extended
        /// SAR, its width and height.
        /// </summary>
        class VuiParameters
        {
            /// <summary>
            /// Used when VUI is absent: Unspecified with no SAR values.
            /// </summary>
            public VuiParameters() : this(H265AspectRatio.Unspecified, null, null)
            {
            }

            public VuiParameters(H265AspectRatio aspectRatio, uint? sarWidth, uint? sarHeight)
            {
                AspectRatio = aspectRatio;
                SarWidth = sarWidth;
                SarHeight = sarHeight;
            }

            public H265AspectRatio AspectRatio { get; }
            /// <summary>
            /// SarWidth and SarHeight are set only when AspectRatio is RatioExtendedSar; otherwise
            /// they are null.
            /// </summary>
            public uint? SarWidth { get; }
            public uint? SarHeight { get; }
        }
        #region Utility
        /// <summary>
        /// Builds the result from the parsed fields: crops the coded size, maps the aspect ratio
        /// and wraps both with the profile and level.
        /// </summary>
        private static H265Configuration GetH265Configuration(
            ulong picWidthInLumaSamples,
            ulong picHeightInLumaSamples,
            VuiParameters vuiParameters,
            uint chromaFormatIdc,
            ulong confWinLeftOffset,
            ulong confWinRightOffset,
            ulong confWinTopOffset,
            ulong confWinBottomOffset,
            ProfileTierLevel profileTierLevel
            )
        {
            CalculateCropping(chromaFormatIdc, picWidthInLumaSamples, picHeightInLumaSamples, confWinLeftOffset,
                confWinRightOffset, confWinTopOffset, confWinBottomOffset, out ulong croppedWidth, out ulong croppedHeight);

            // Cropped sizes are narrowed from ulong to uint for Resolution.
            Resolution resolution = new Resolution((uint)croppedWidth, (uint)croppedHeight);
            // Bits per pixel is a fixed 24 and does not come from the bit depth fields.
            int bitsPerPixel = 24;
            AspectRatio aspectRatio = GetPixelAspectRatio(vuiParameters);
            ImageProperties imageProperties = new ImageProperties(resolution, bitsPerPixel, aspectRatio);

            return new H265Configuration(
                imageProperties, 
                profileTierLevel.ProfileIdc,
                profileTierLevel.GeneralLevelIdc);
        }

        /// <summary>
        /// Derives the displayed size by removing the conformance window; each offset pair is
        /// multiplied by the chroma subsampling factor for its direction.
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
            DerivePictureFormatTerms(chromaFormatIdc, out ulong subWidthC, out ulong subHeightC);
            // Example: 4:2:0 (SubWidthC = SubHeightC = 2), 1920x1088 coded with a bottom offset of
            // 4 gives width 1920 and height 1088 - 2 * 4 = 1080.
            croppedWidth = picWidthInLumaSamples - subWidthC * (confWinRightOffset + confWinLeftOffset);
            croppedHeight = picHeightInLumaSamples - subHeightC * (confWinTopOffset + confWinBottomOffset);
        }

        /// <summary>
        /// Reads a ue(v) value and rejects anything above maxValue; maxValue itself is accepted, so
        /// a limit of 64 allows 0 through 64.
        /// </summary>
        private static ulong ReadBoundedUnsignedExpGolomb(BitSequenceReader bitSequenceReader, ulong maxValue, string syntaxElement)
        {
            ulong value = bitSequenceReader.ReadUnsignedExpGolomb();
            if (value > maxValue)
            {
                // The message names the syntax element and formats the value with invariant
                // culture.
                throw new MediaException(string.Format(CultureInfo.InvariantCulture, "Invalid {0}: {1}", syntaxElement, value));
            }
            return value;
        }

        /// <summary>
        /// Used only by the sps_extension_data loop to decide whether more extension bits remain
        /// before the trailing bits.
        /// </summary>
        private static bool MoreRbspData(uint dataLength, uint trailingBitsStartPosition, BitSequenceReader bitSequenceReader)
        {
            return (dataLength - bitSequenceReader.RemainingBits) < trailingBitsStartPosition;
        }

        /// <summary>
        /// Steps over the nine one-bit flags of the range extension; none of them affects the
        /// returned configuration.
        /// </summary>
        private static void ParseSpsRangeExtension(BitSequenceReader bitSequenceReader)
        {
            bitSequenceReader.Step(1); //transform_skip_rotation_enabled_flag
            bitSequenceReader.Step(1); //transform_skip_context_enabled_flag
            bitSequenceReader.Step(1); //implicit_rdpcm_enabled_flag
            bitSequenceReader.Step(1); //explicit_rdpcm_enabled_flag
            bitSequenceReader.Step(1); //extended_precision_processing_flag
            bitSequenceReader.Step(1); //intra_smoothing_disabled_flag
            bitSequenceReader.Step(1); //high_precision_offsets_enabled_flag
            bitSequenceReader.Step(1); //persistent_rice_adaptation_enabled_flag
            bitSequenceReader.Step(1); //cabac_bypass_alignment_enabled_flag
        }

        /// <summary>
        /// The multilayer extension here is a single flag, stepped over.
        /// </summary>
        private static void ParseSpsMultilayerExtension(BitSequenceReader bitSequenceReader)
        {
            bitSequenceReader.Step(1); // inter_view_mv_vert_constraint_flag
        }

        /// <summary>
        /// Two passes, d = 0 and d = 1, each read a fixed run of flags and one ue(v); the values
        /// are discarded and only the reader position matters.
        /// </summary>
        private static void ParseSps3DExtension(BitSequenceReader bitSequenceReader)
        {
            for (int d = 0; d <= 1; d++)
            {                                   //iv_di_mc_enabled_flag, iv_mv_scal_enabled_flag
                bitSequenceReader.Step(1); // tex_mc_enabled_flag or depth_ref_enabled_flag
                bitSequenceReader.Step(1); // log2_texture_sample_rate or vsp_mc_enabled_flag

                // Pass 0 and pass 1 have different field layouts, so the branch keeps the bit
                // count right for each.
                if (d == 0)
                {
                    // Besides the one-bit steps each pass reads one ue(v), so the length of a pass
                    // depends on that value's code length.
                    bitSequenceReader.ReadUnsignedExpGolomb();  // intra_contour_enabled_flag, dmm_enabled_flag       (always 0 for 3DV)
                    bitSequenceReader.Step(1); // texture_offset_x_plus1              (always 0 for 3DV)
                    bitSequenceReader.Step(1); // texture_offset_y_plus1              (always 0 for 3DV)
                    bitSequenceReader.Step(1); // texture_offset_x_minus1             (always 1 for 3DV)
                    bitSequenceReader.Step(1); // texture_offset_y_minus1             (always 0 for 3DV)
                }
                else
                {
                    bitSequenceReader.Step(1); // log2_depth_sample_rate              (always 0 for 3DV)
                    bitSequenceReader.ReadUnsignedExpGolomb();  // depth_depth_sample                    (always 0 for 3DV)
                    bitSequenceReader.Step(1); // depth_offset_x_plus1                (always 1 for 3DV)
                    bitSequenceReader.Step(1); // depth_offset_y_plus1                (always 0 for 3DV)
                    bitSequenceReader.Step(1); // depth_offset_x_minus1               (always 0 for 3DV)
                    bitSequenceReader.Step(1); // depth_offset_y_minus1               (always 0 for 3DV)
                    bitSequenceReader.Step(1); // mode_texture_threshold_enabled_flag (always 0 for 3DV)
                }
            }
        }

        /// <summary>
        /// Walks the VUI syntax, keeping only the aspect ratio and SAR; every other field is read
        /// or stepped past so the later SPS fields start at the right bit.
        /// </summary>
        private static VuiParameters ParseVuiParameters(int spsMaxSubLayersMinus1, BitSequenceReader bitSequenceReader)
        {
            H265AspectRatio aspectRatioIdc = H265AspectRatio.Unspecified;
            uint? sarWidth = null;
            uint? sarHeight = null;

            // aspect_ratio_info_present_flag; when 0 the aspect ratio stays Unspecified.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))
            {
                // The 8-bit indicator is converted to H265AspectRatio.
                aspectRatioIdc = GetH265AspectRatio(bitSequenceReader.ReadByte(8));

                // Only the extended SAR indicator carries explicit 16-bit width and height; for
                // example 4 and 3 give a 4:3 pixel ratio later.
                if (aspectRatioIdc == H265AspectRatio.RatioExtendedSar)
                {
                    sarWidth = bitSequenceReader.ReadUInt(16);
                    sarHeight = bitSequenceReader.ReadUInt(16);
                }
            }

            // Overscan info present flag; when set, one more bit follows.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))
                bitSequenceReader.Step(1);

            // Video signal type block: 3 + 1 bits, then 24 bits of colour description only when
            // its own flag is set.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))
            {
                bitSequenceReader.Step(3);     //video_format
                bitSequenceReader.Step(1);     //video_full_range_flag
                if (IsTrue(bitSequenceReader.ReadByte(1), 1))
                {
                    bitSequenceReader.Step(8); //colour_primaries
                    bitSequenceReader.Step(8); //transfer_characteristics
                    bitSequenceReader.Step(8); //matrix_coefficients
                }
            }

            // Chroma location info: two ue(v) values when present.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))
            {
                bitSequenceReader.ReadUnsignedExpGolomb(); //chroma_sample_loc_type_top_field
                bitSequenceReader.ReadUnsignedExpGolomb(); //chroma_sample_loc_type_bottom_field
            }

            bitSequenceReader.Step(1); //neutral_chroma_indication_flag
            bitSequenceReader.Step(1); //field_seq_flag
            bitSequenceReader.Step(1); //frame_field_info_present_flag

            // Default display window offsets are skipped; cropping uses only the conformance
            // window.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))
            {
                bitSequenceReader.ReadUnsignedExpGolomb(); //def_disp_win_left_offset
                bitSequenceReader.ReadUnsignedExpGolomb(); //def_disp_win_right_offset
                bitSequenceReader.ReadUnsignedExpGolomb(); //def_disp_win_top_offset
                bitSequenceReader.ReadUnsignedExpGolomb(); //def_disp_win_bottom_offset
            }

            // Timing info: two 32-bit fields, an optional ue(v), then optional HRD parameters.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))
            {
                bitSequenceReader.Step(32); //vui_num_units_in_tick
                bitSequenceReader.Step(32); //vui_time_scale
                if (IsTrue(bitSequenceReader.ReadByte(1), 1))
                    bitSequenceReader.ReadUnsignedExpGolomb(); //vui_num_ticks_poc_diff_one_minus1


                // HRD parameters are parsed with the common info flag set and the SPS sub-layer
                // count.
                if (IsTrue(bitSequenceReader.ReadByte(1), 1))
                    ParseHrdParameters(true, spsMaxSubLayersMinus1, bitSequenceReader);
            }

            // Bitstream restriction block: three flags and five ue(v) values when present.
            if (IsTrue(bitSequenceReader.ReadByte(1), 1))
            {
                bitSequenceReader.Step(1);     //tiles_fixed_structure_flag
                bitSequenceReader.Step(1);     //motion_vectors_over_pic_boundaries_flag
                bitSequenceReader.Step(1);     //restricted_ref_pic_lists_flag
                bitSequenceReader.ReadUnsignedExpGolomb();     //min_spatial_segmentation_idc
                bitSequenceReader.ReadUnsignedExpGolomb();     //max_bytes_per_pic_denom
                bitSequenceReader.ReadUnsignedExpGolomb();     //max_bits_per_mincu_denom
                bitSequenceReader.ReadUnsignedExpGolomb();     //log2_max_mv_length_horizontal
                bitSequenceReader.ReadUnsignedExpGolomb();     //log2_max_mv_length_vertical
            }

            // Only the aspect ratio fields leave this method.
            return new VuiParameters(aspectRatioIdc, sarWidth, sarHeight);
        }

        /// <summary>
        /// Reads one sub-layer HRD table: for each CPB entry two ue(v) values, two more when
        /// sub-picture HRD parameters are present, and a CBR flag.
        /// </summary>
        private static void ParseSubLayerHrdParameters(
            int cpbCnt,
            bool isSubPicHrdParamsPresentFlagSet,
            BitSequenceReader bitSequenceReader)
        {
            // cpbCnt is the minus-one value, so cpbCnt + 1 entries are read.
            for (int i = 0; i <= cpbCnt; i++)
            {
                bitSequenceReader.ReadUnsignedExpGolomb();     //bit_rate_value_minus1
                bitSequenceReader.ReadUnsignedExpGolomb();     //cpb_size_value_minus1
                if (isSubPicHrdParamsPresentFlagSet)
                {
                    bitSequenceReader.ReadUnsignedExpGolomb(); //cpb_size_du_value_minus1
                    bitSequenceReader.ReadUnsignedExpGolomb(); //bit_rate_du_value_minus1
                }
                bitSequenceReader.Step(1);     //cbr_flag
            }
        }

        /// <summary>
        /// Steps over hrd_parameters. The common part sets which of the NAL and VCL tables follow
        /// and whether sub-picture fields are present; the per-sub-layer loop then reads each table
        /// with those settings.
        /// </summary>
        private static void ParseHrdParameters(bool commonInfPresentFlag, int maxNumSubLayersMinus1, BitSequenceReader bitSequenceReader)
        {
            // These stay 0 when commonInfPresentFlag is false, so no sub-layer tables are read in
            // that case.
            byte nalHrdParametersPresentFlag = 0;
            byte vclHrdParametersPresentFlag = 0;
            bool isSubPicHrdParamsPresentFlagSet = false;
            if (commonInfPresentFlag)
            {
                nalHrdParametersPresentFlag = bitSequenceReader.ReadByte(1);
                vclHrdParametersPresentFlag = bitSequenceReader.ReadByte(1);
                // The shared timing fields exist only if at least one of the NAL or VCL tables is
                // present.
                if (IsTrue(nalHrdParametersPresentFlag) || IsTrue(vclHrdParametersPresentFlag))
                {
                    isSubPicHrdParamsPresentFlagSet = IsTrue(bitSequenceReader.ReadByte(1), 1);
                    if (isSubPicHrdParamsPresentFlagSet)
                    {
                        // Sub-picture fields total 8 + 5 + 1 + 5 = 19 bits.
                        bitSequenceReader.Step(8);           // u(8)
                                                             //    tick_divisor_minus2
                        bitSequenceReader.Step(5);           // u(5)
                                                             //    du_cpb_removal_delay_increment_length_minus1
                        bitSequenceReader.Step(1);           // u(1)
                                                             //    sub_pic_cpb_params_in_pic_timing_sei_flag
                        bitSequenceReader.Step(5);           // u(5)
                                                             //    dpb_output_delay_du_length_minus1
                    }
                    // Bit rate and CPB size scales, 4 bits each.
                    bitSequenceReader.Step(4);               // u(4)
                                                             //    bit_rate_scale
                    bitSequenceReader.Step(4);               // u(4)
                                                             //    cpb_size_scale
                    if (isSubPicHrdParamsPresentFlagSet)
                    {
                        bitSequenceReader.Step(4);           // u(4)
                                                             //    cpb_size_du_scale
                    }
                    // Three delay length fields of 5 bits each.
                    bitSequenceReader.Step(5);               // u(5)
                                                             //    initial_cpb_removal_delay_length_minus1
                    bitSequenceReader.Step(5);               // u(5)
                                                             //    au_cpb_removal_delay_length_minus1
                    bitSequenceReader.Step(5);               // u(5)
                                                             //    dpb_output_delay_length_minus1
                }
            }
            // Runs maxNumSubLayersMinus1 + 1 times, once for each sub-layer, so with one sub-layer
            // the per-sub-layer HRD data is read once.
            for (int i = 0; i <= maxNumSubLayersMinus1; i++)
            {
                // Per-sub-layer fixed-rate flag; it decides whether the within-CVS flag is coded.
                byte fixedPicRateGeneralFlag = bitSequenceReader.ReadByte(1);          // u(1)
                                                                                       // fixed_pic_rate_general_flag[i]
                byte fixedPicRateWithinCvsFlag = 1;
                // fixed_pic_rate_within_cvs_flag is coded only when the general flag is 0.
                // Otherwise it is inferred to be 1.
                if (!IsTrue(fixedPicRateGeneralFlag, 1))
                {
                    fixedPicRateWithinCvsFlag = bitSequenceReader.ReadByte(1);         // u(1)
                                                                                       // fixed_pic_rate_within_cvs_flag                    
                }
                byte lowDelayHrdFlag = 0;
                // The elemental duration is coded when the rate is fixed within the CVS; otherwise
                // low_delay_hrd_flag is coded instead.
                if (IsTrue(fixedPicRateWithinCvsFlag, 1))
                {
                    bitSequenceReader.ReadUnsignedExpGolomb();             // ue(v)
                                                                           // elemental_duration_in_tc_minus1[i]
                }
                else
                {
                    lowDelayHrdFlag = bitSequenceReader.ReadByte(1);                // u(1)
                                                                                    // low_delay_hrd_flag
                }
                // cpbCnt stays 0, meaning one CPB entry, when low delay is set; otherwise it is
                // read and limited to 31, giving up to 32 entries.
                int cpbCnt = 0;
                if (!IsTrue(lowDelayHrdFlag, 1))
                {
                    cpbCnt = (int)ReadBoundedUnsignedExpGolomb(bitSequenceReader, 31, "sub_layer_cpb_cnt_minus1");               // ue(v)
                                                                                           // sub_layer_cpb_cnt_minus1[i]
                }
                // The NAL and VCL tables share the same count and sub-picture setting; each
                // present table is read in turn, NAL first.
                if (IsTrue(nalHrdParametersPresentFlag, 1))
                {
                    ParseSubLayerHrdParameters(cpbCnt, isSubPicHrdParamsPresentFlagSet, bitSequenceReader);
                }
                if (IsTrue(vclHrdParametersPresentFlag, 1))
                {
                    ParseSubLayerHrdParameters(cpbCnt, isSubPicHrdParamsPresentFlagSet, bitSequenceReader);
                }
            }
        }

        /// <summary>
        /// Parses one st_ref_pic_set. numRefPics holds the count of each earlier set, so the
        /// inter-predicted branch can refer to them, and this set's count is added to it.
        /// </summary>
        private static void ParseNumShortTermRefPicSets(int stRpsIdx, int numShortTermRefPicSets, List<int> numRefPics, BitSequenceReader bitSequenceReader)
        {
            // Set 0 has no prediction flag, so it always takes the explicit branch.
            byte interRefPicSetPredictionFlag = 0;
            if (stRpsIdx != 0)
            {
                // A one-bit flag; IsTrue below treats only 1 as set.
                interRefPicSetPredictionFlag = bitSequenceReader.ReadByte(1);      // sps_inter_ref_pic_set_flag
            }
            if (IsTrue(interRefPicSetPredictionFlag, 1))
            {
                int deltaIdxMinus1 = 0;
                // delta_idx_minus1 is read only when the index equals the count, which never
                // happens inside the SPS loop. So it stays 0 and the reference is stRpsIdx - 1.
                if (stRpsIdx == numShortTermRefPicSets)
                {
                    deltaIdxMinus1 = (int)ReadBoundedUnsignedExpGolomb(bitSequenceReader, 64, "delta_idx_minus1");   // ue(v)  
                }

                // The sign and magnitude of the delta are read but not used for the count.
                bitSequenceReader.Step(1);      // u(1)
                                                // deg_sign_flag

                bitSequenceReader.ReadUnsignedExpGolomb();      // ue(v)  
                                                                // abs_delta_rps_minus1

                int refRpsIdx = stRpsIdx - (deltaIdxMinus1 + 1);
                // The referenced set must already be in numRefPics; with deltaIdxMinus1 at 0 this
                // is the previous set, which the caller's in-order loop has already added.
                if (refRpsIdx < 0 || refRpsIdx >= numRefPics.Count)
                {
                    throw new MediaException(string.Format(CultureInfo.InvariantCulture,
                        "Invalid reference picture set index: {0}", refRpsIdx));
                }
                int numDeltaPocs = 0;
                // The loop is inclusive and reads numRefPics[refRpsIdx] + 1 entries. Example: a
                // reference count of 2 gives three entries; flags 1, then 0 followed by use_delta
                // 1, then 0 followed by 0, give numDeltaPocs = 2.
                for (int j = 0; j <= numRefPics[refRpsIdx]; j++)
                {
                    byte usedFlag = bitSequenceReader.ReadByte(1);      // u(1)
                                                                        // rused_by_curr_pic_flag[j]
                    if (!IsTrue(usedFlag, 1))
                    {
                        // When used_by_curr_pic_flag is 0, use_delta_flag is read into usedFlag,
                        // so the entry counts by whichever flag was read last.
                        usedFlag = bitSequenceReader.ReadByte(1);      // u(1)
                                                        // use_delta_flag[j]
                    }
                    // usedFlag is 0 or 1 here, so the sum counts the entries kept in this set.
                    numDeltaPocs += usedFlag;
                }
                numRefPics.Add(numDeltaPocs);
            }
            else
            {
                // Each list is limited to 16 entries; each entry is a ue(v) delta and a one-bit
                // used flag.
                ulong numNegativePics = ReadBoundedUnsignedExpGolomb(bitSequenceReader, 16, "num_negative_pics"); // ue(v)    
                ulong numPositivePics = ReadBoundedUnsignedExpGolomb(bitSequenceReader, 16, "num_positive_pics"); // ue(v)    

                for (int i = 0; i < (int)numNegativePics; i++)
                {
                    bitSequenceReader.ReadUnsignedExpGolomb();  // ue(v)
                                                                // delta_poc_s0_minus1[ i ]
                    bitSequenceReader.Step(1);                  // u(1)
                                                                // used_by_curr_pic_s0_flag[ i ]
                }
                for (int i = 0; i < (int)numPositivePics; i++)
                {
                    bitSequenceReader.ReadUnsignedExpGolomb();  // ue(v)
                                                                // delta_poc_s1_minus1[ i ]
                    bitSequenceReader.Step(1);                  // u(1)
                                                                // used_by_curr_pic_s1_flag[ i ]
                }
                // Example: 2 negative and 1 positive pictures record a count of 3 for later sets
                // to reference.
                numRefPics.Add((int)(numNegativePics + numPositivePics));
            }
        }

        /// <summary>
        /// Parses profile_tier_level, keeping only the profile mapped by GetProfile and
        /// general_level_idc. When profilePresentFlag is false the profile defaults to Main and
        /// only the level and sub-layer fields are read.
        /// </summary>
        static private ProfileTierLevel ParseProfileTierLevel(bool profilePresentFlag,
            int maxNumSubLayersMinus1, BitSequenceReader bitSequenceReader)
        {
            // See 7.3.3 Profile, tier and level syntax in H.265 (2016 version) specification

            H265ProfileIdc profileIdc = H265ProfileIdc.Main;

            // The general profile part is 2 + 1 + 5 + 32 + 4 + 43 + 1 = 88 bits.
            if (profilePresentFlag)                                                  // (=1)
            {
                bitSequenceReader.Step(2);                                           // u(2)        
                                                                                     // general_profile_space
                bitSequenceReader.Step(1);                                           // u(1)
                                                                                     // general_tier_flag
                byte generalProfileIdc = bitSequenceReader.ReadByte(5);              // u(5)
                                                                                     // general_profile_idc
                UInt32 generalProfileCompatibilityFlag = bitSequenceReader.ReadUInt(32);    // u(32)
                                                                                            // general_profile_compatibility_flag[ 0 ]

                profileIdc = GetProfile(generalProfileIdc, generalProfileCompatibilityFlag);

                // GetProfile runs before the remaining profile bits are stepped over, so an
                // unsupported profile throws without reading further.
                bitSequenceReader.Step(4);                                           // u(1) u(1) u(1) u(1)
                                                                                     // general_???_constraint_flag
                bitSequenceReader.Step(43);                                          // u(43)
                                                                                     // general_reserved_zero_43bits
                bitSequenceReader.Step(1);                                           // u(1)
                                                                                     // general_reserved_zero_bit
            }

            // general_level_idc is read whether or not the profile part is present.
            byte generalLevelIdc = bitSequenceReader.ReadByte(8);                    // u(8)
                                                                                     // general_level_idc

            List<byte> subLayerProfilePresentFlags = new List<byte>();
            List<byte> subLayerLevelPresentFlags = new List<byte>();

            // One pair of present flags is read for each sub-layer below the highest; with
            // maxNumSubLayersMinus1 = 0 nothing is read.
            for (int i = 0; i < maxNumSubLayersMinus1; i++)
            {
                subLayerProfilePresentFlags.Add(bitSequenceReader.ReadByte(1));                           // u(1)
                                                                                                          // sub_layer_profile_present_flag[i]

                subLayerLevelPresentFlags.Add(bitSequenceReader.ReadByte(1));                             // u(1)
                                                                                                          // sub_layer_level_present_flag[i]
            }

            // When there are sub-layers, one 2-bit reserved slot follows for each index from
            // maxNumSubLayersMinus1 to 7, so the flags above and the slots fill 16 bits.
            if (maxNumSubLayersMinus1 > 0)
            {
                for (int i = maxNumSubLayersMinus1; i < 8; i++)
                {
                    bitSequenceReader.Step(2);                                // u(2)
                                                                              // reserved_zero_2bits[ i ]       
                }
            }

            // The flags gathered above decide which per-sub-layer blocks follow: 88 bits of
            // profile fields and 8 bits of level.
            for (int i = 0; i < maxNumSubLayersMinus1; i++)
            {
                if (IsTrue(subLayerProfilePresentFlags[i], 1))
                {
                    bitSequenceReader.Step(8);      // u(8)
                                                    // sub_layer_???_profile_space[ i ]
                    bitSequenceReader.Step(32);     // u(32)
                                                    // sub_layer_profile_compatibility_flag[ i ][ j ]
                    bitSequenceReader.Step(4);      // u(4)
                                                    // sub_layer_??_constraint_flags[ i ]
                    bitSequenceReader.Step(43);     // u(43)
                                                    // sub_layer_reserved_zero_bits[ i ]
                    bitSequenceReader.Step(1);      // u(1)
                                                    // sub_layer_reserved_zero_bit[ i ]
                }
                if (IsTrue(subLayerLevelPresentFlags[i], 1))
                {
                    bitSequenceReader.Step(8);      // u(8)
                                                    // sub_layer_level_idc[ i ]
                }
            }
            return new ProfileTierLevel(profileIdc, generalLevelIdc);
        }

        /// <summary>
        /// Steps over scaling_list_data. For each size, each matrix either predicts from another
        /// matrix with one ue(v) or codes its coefficients as se(v) deltas.
        /// </summary>
        private static void ParseScalingListData(BitSequenceReader bitSequenceReader)
        {
            int matrixId;
            for (int sizeId = 0; sizeId < 4; sizeId++)
            {
                // Size 3 steps by 3, so only matrices 0 and 3 are visited; the other sizes visit
                // all six.
                matrixId = (sizeId == 3) ? 3 : 1;
                for (int listOrMatrixId = 0; listOrMatrixId < 6; listOrMatrixId += matrixId)
                {
                    // A prediction mode flag of 0 means the matrix is predicted, so only the delta
                    // to the source matrix is coded.
                    if (!IsTrue(bitSequenceReader.ReadByte(1), 1))                  // u(l)
                    {                                                               // scaling_list_pred_mode_flag[ sizeId ][ matrixId ]
                        bitSequenceReader.ReadUnsignedExpGolomb();       // ue(v)   
                                                                         // scaling_list_pred_matrix_id_delta[ sizeId ][ matrixId ]

                    }
                    else
                    {
                        // The coefficient count is 1 << (4 + 2 * sizeId) capped at 64: 16 for size
                        // 0 and 64 for sizes 1 to 3.
                        int coeffCount = Math.Min(64, 1 << (4 + (sizeId << 1)));
                        // Sizes 2 and 3 also carry a DC coefficient before the deltas.
                        if (sizeId > 1)
                        {
                            bitSequenceReader.ReadSignedExpGolomb(); // se(v)   
                                                                     // scaling_list_dc_coef_minus8
                        }
                        for (int i = 0; i < coeffCount; i++)
                        {
                            bitSequenceReader.ReadSignedExpGolomb(); // se(v)   
                                                                     // scaling_list_delta_coef
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads chroma_format_idc and accepts only 0 through 3; larger values throw
        /// MediaException.
        /// </summary>
        private static uint GetChromaFormatIdc(BitSequenceReader bitSequenceReader)
        {
            uint chromaFormatIdc = (uint)bitSequenceReader.ReadUnsignedExpGolomb();      // ue(v)       = 1
                                                                                         // chroma_format_idc
            if (chromaFormatIdc > 3)
                throw new MediaException("Invalid chromaFormatIdc: {0}", chromaFormatIdc);
            return chromaFormatIdc;
        }

        /// <summary>
        /// Converts the 8-bit aspect_ratio_idc into the enum member with the same number.
        /// </summary>
        private static H265AspectRatio GetH265AspectRatio(byte aspectRatioIdc)
        {
            H265AspectRatio aspectRatio = (H265AspectRatio)aspectRatioIdc;
            if ((int)aspectRatio != aspectRatioIdc)
            {
                throw new MediaException("Unknown aspect ratio: {0}", aspectRatioIdc);
            }

            return aspectRatio;
        }

        /// <summary>
        /// Maps the profile fields to H265ProfileIdc; only Main is returned, and an SPS that
        /// neither signals Main nor sets the compatibility bit throws MediaException.
        /// </summary>
        private static H265ProfileIdc GetProfile(byte generalProfileIdc, uint generalProfileCompatibilityFlag)
        {
            // First, check if the "Main" bit is set explicitly.
            bool profileIsMain = (generalProfileIdc & 0x1F) == 0x01;

            // Otherwise, check the backwards compatibility bit 2. This bit indicates that the profile of this
            // sequence is compatible with profile 1 ("Main").
            uint bit2Mask = Convert.ToUInt32(Math.Pow(2, 30));
            // 2^30 is 0x40000000, the second-highest bit of the 32-bit compatibility field.
            bool bit2IsSet = (generalProfileCompatibilityFlag & bit2Mask) == bit2Mask;

            if (profileIsMain || bit2IsSet)
            {
                return H265ProfileIdc.Main;
            }

            // Error: Unhandled H.265 profile
            const string message = "Only Main profile is supported by this implementation. " +
                                   "general_profile_idc = '{0}', general_profile_compatibility_flag = '{1}'";

            // The message includes both values, formatted with invariant culture.
            string formattedMessage = string.Format(CultureInfo.InvariantCulture, message,
                                                    generalProfileIdc, generalProfileCompatibilityFlag);
            throw new MediaException(formattedMessage);
        }

        /// <summary>
        /// Returns whether true or false depending on whether the given featureEnabled byte is equal to
        /// 2^0, 2^1, ... 2^(n-1) where n is the amount of bits given
        /// </summary>
        /// <param name="byteData">Byte to check set bits</param>
        /// <param name="numberOfBits">The bits in featureEnabled to compare with it</param>
        private static bool IsTrue(byte byteData, int numberOfBits = 1)
        {
            // numberOfBits must be 1 to 8 so the mask fits in a byte.
            Parameter.Requires((numberOfBits >= 1));
            Parameter.Requires((numberOfBits <= 8));
            int compareData = 0;
            for (int i = 0; i < numberOfBits; i++)
            {
                // Sums 2^0 through 2^(n-1), giving 2^n - 1: 1 for one bit, 31 for five. The result
                // is true only when byteData equals that all-ones value.
                compareData += Convert.ToInt32(Math.Pow(2, i));
            }
            return byteData == compareData;
        }

        /// <summary>
        /// Maps chroma_format_idc to the horizontal and vertical chroma subsampling factors used by
        /// CalculateCropping.
        /// </summary>
        private static void DerivePictureFormatTerms(uint chromaFormatIdc, out ulong subWidthC, out ulong subHeightC)
        {
            switch (chromaFormatIdc)
            {
                // Values 0 and 3 use a factor of 1 in both directions.
                case 0:
                    subWidthC = 1;
                    subHeightC = 1;
                    break;
                // 4:2:0 halves both directions, so each offset counts two luma samples.
                case 1:
                    subWidthC = 2;
                    subHeightC = 2;
                    break;
                // 4:2:2 halves only the width.
                case 2:
                    subWidthC = 2;
                    subHeightC = 1;
                    break;
                case 3:
                    subWidthC = 1;
                    subHeightC = 1;
                    break;
                default:
                    throw new MediaException("Unrecognized chroma_format_idc: {1}", chromaFormatIdc);
            }
        }

        /// <summary>
        /// Converts the VUI aspect indicator to an AspectRatio; predefined indicators map to fixed
        /// pairs.
        /// </summary>
        private static AspectRatio GetPixelAspectRatio(VuiParameters vuiParameters)
        {
            var aspectRatio = vuiParameters.AspectRatio;

            switch (aspectRatio)
            {
                // A missing aspect ratio falls back to 1:1 and is logged at debug level.
                case H265AspectRatio.Unspecified:
                    Log.Debug("Missing aspect ratio. Using default 1:1.");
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
                // Extended SAR uses the values read from the VUI; a null value becomes 0.
                case H265AspectRatio.RatioExtendedSar:
                    return new AspectRatio(vuiParameters.SarWidth ?? 0, vuiParameters.SarHeight ?? 0);

                // Any other enum value also yields 1:1, without logging.
                default:
                    return new AspectRatio(1, 1);
            }
        }
        #endregion Utility
    }
}
