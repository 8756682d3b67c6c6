namespace Telvonex.MediaStreaming.Codecs.H265
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;

    /// <see href="https://www.itu.int/rec/T-REC-H.265-201905-I/en"/>
    /// <see href="https://www.itu.int/rec/T-REC-H.265-202108-I/en"/>
    internal static class H265NalUnitUtility
    {
        /// <summary>
        /// Gets the sample data required to decode an H.265/HEVC video frame.
        /// </summary>
        /// <param name="frameData">Source frame data.</param>
        /// <param name="frameNalUnitPrefixFormat">The type of prefix in the <paramref name="frameData"/>.</param>
        /// <param name="targetNalUnitPrefixFormat">The target type of NAL unit prefix.</param>
        public static DataSpan GetH265VideoSampleData(DataSpan frameData, NalUnitPrefixFormat frameNalUnitPrefixFormat, NalUnitPrefixFormat targetNalUnitPrefixFormat)
        {
            // Every supported prefix format is split the same way, so the units are gathered here
            // and re-prefixed once after the switch; any other format throws before output is
            // built.
            DataSpan[] nalUnits;
            switch (frameNalUnitPrefixFormat)
            {
                case NalUnitPrefixFormat.Annex_B_3_Byte:
                case NalUnitPrefixFormat.Annex_B_4_Byte:
                case NalUnitPrefixFormat.Length_1_Byte:
                case NalUnitPrefixFormat.Length_2_Byte:
                case NalUnitPrefixFormat.Length_4_Byte:
                    // Extract NAL units from frame data using the input prefix format.
                    // Filter them to get only the units that make up a video frame.
                    nalUnits =
                        NalUnitPrefixService.GetNalUnits(frameData, frameNalUnitPrefixFormat)
                        .Where(IsH265VideoOrSeiNalUnit)
                        .ToArray();
                    break;

                // Unsupported input formats fail loudly instead of producing an empty sample.
                default:
                    throw Asserter.FailException("Unsupported prefix format: {0}", frameNalUnitPrefixFormat);
            }

            // Add target NAL unit prefixes.
            return NalUnitPrefixService.ToPrefixedData(nalUnits, targetNalUnitPrefixFormat);
        }

        /// <summary>
        /// Gets the value of the nal_unit_type in a NAL unit.
        /// </summary>
        /// <param name="nalUnit">The NAL unit.</param>
        public static H265NalUnitType GetNalUnitType(DataSpan nalUnit) =>
            (H265NalUnitType)BitManipulator.GetBits(nalUnit[0], 1, 6);

        /// <summary>
        /// Matches on the header type only, keeping input order; an empty input gives an empty
        /// list.
        /// </summary>
        public static IReadOnlyList<DataSpan> GetNalUnitsByType(this IEnumerable<DataSpan> nalUnits, H265NalUnitType h265NalUnitType) =>
            nalUnits.Where(span => GetNalUnitType(span) == h265NalUnitType).ToArray();

        /// <summary>
        /// Only slice and SEI units pass, so parameter sets and any other unit types are dropped
        /// from the sample data; parameter sets are carried in the decoder configuration record.
        /// </summary>
        public static bool IsH265VideoOrSeiNalUnit(DataSpan nalUnit) =>
            // For the definition of these NAL unit types, see: Table 7-1 in the ISO/IEC 23008-2 document.
            GetNalUnitType(nalUnit) switch
            {
                H265NalUnitType.CodedSliceSegmentTrailingPictureNonTargetSubLayerNonReferenceSegment or
                H265NalUnitType.CodedSliceSegmentTrailingPictureTargetSubLayerReferenceSegment or
                H265NalUnitType.IdrWithRadlPicture or
                H265NalUnitType.IdrWithoutLeadingPicture or
                H265NalUnitType.SupplementalEnhancementInformationPrefix or
                H265NalUnitType.SupplementalEnhancementInformationSuffix
                    => true,

                _ => false,
            };

        /// <summary>
        /// Gets the bytes making up the Raw Byte Sequence Payload (RBSP) from the NAL unit.
        /// </summary>
        /// <param name="nalUnit">The NAL unit to extract the Raw Byte Sequence Payload from.</param>
        public static IReadOnlyList<byte> GetRawByteSequencePayloadData(DataSpan nalUnit)
        {
            // Each 00 00 03 run yields only 00 00, so the output is never longer than the payload;
            // for example 65 01 00 00 03 01 gives 00 00 01.
            var rawByteSequencePayloadData = new List<byte>();

            // Evaluate RBSP. The first two bytes are a NAL unit header so skip them.
            // For the algorithm: see clause 7.3.1.1 in the ISO/IEC 23008-2 document.
            for (uint i = 2; i < nalUnit.Length;)
            {
                // The bounds check comes first so the look-ahead never reads past the end; a
                // trailing 00 00 shorter than three bytes is copied as is.
                if (i + 3 <= nalUnit.Length && Next3BytesAreEqualToThree(i, nalUnit))
                {
                    rawByteSequencePayloadData.Add(nalUnit[i]);
                    rawByteSequencePayloadData.Add(nalUnit[i + 1]);
                    // Skipping three bytes drops the 03 and resumes right after it, so the byte
                    // following an emulation byte is never taken as part of a new 00 00 03 run.
                    i += 3;
                }
                else
                {
                    rawByteSequencePayloadData.Add(nalUnit[i]);
                    i++;
                }
            }

            // Return RBSP bytes.
            return rawByteSequencePayloadData.ToArray();

            // This function is used in order to verify if next three bytes are equal to 0x000003.
            static bool Next3BytesAreEqualToThree(uint i, DataSpan nalUnit) => 
                nalUnit[i] == 0 && nalUnit[i + 1] == 0 && nalUnit[i + 2] == 3;
        }
    }
}
