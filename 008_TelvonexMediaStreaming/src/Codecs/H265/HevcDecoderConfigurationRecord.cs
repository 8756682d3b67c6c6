namespace Telvonex.MediaStreaming.Codecs.H265
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Telvonex.MediaStreaming.Serialization;

    /// <see href="https://www.iso.org/standard/85821.html"/> (HEVC )
    internal class HevcDecoderConfigurationRecord
    {
        /// <summary>
        /// The supported configuration version.
        /// </summary>
        private const byte SupportedConfigurationVersion = 1;

        /// <summary>
        /// Creates a new instance of the <see cref="HevcDecoderConfigurationRecord"/> class.
        /// </summary>
        public HevcDecoderConfigurationRecord(
            bool generalTierFlag,
            H265ProfileIdc generalProfileIdc,
            uint generalProfileCompatibilityFlags,
            byte generalLevelIdc,
            ushort minSpatialSegmentationIdc,
            byte chromaFormatIdc,
            byte bitDepthLumaMinus8,
            byte bitDepthChromaMinus8,
            NalUnitPrefixFormat nalUnitPrefixFormat,
            IReadOnlyList<DataSpan> vpsNalUnits,
            IReadOnlyList<DataSpan> spsNalUnits,
            IReadOnlyList<DataSpan> ppsNalUnits)
        {
            // chromaFormatIdc shares a byte with reserved bits and has only two bits, so larger
            // values would corrupt the reserved bits when serialized.
            Parameter.Requires(chromaFormatIdc <= 3, "Invalid chromaFormatIdc: {0}", chromaFormatIdc);
            Parameter.Requires(DecoderConfigurationRecordUtilities.IsValidNalUnitPrefixFormat(nalUnitPrefixFormat));

            this.GeneralTierFlag = generalTierFlag;
            this.GeneralProfileIdc = generalProfileIdc;
            this.GeneralProfileCompatibilityFlags = generalProfileCompatibilityFlags;
            this.GeneralLevelIdc = generalLevelIdc;
            this.MinSpatialSegmentationIdc = minSpatialSegmentationIdc;
            this.ChromaFormatIdc = chromaFormatIdc;
            this.BitDepthLumaMinus8 = bitDepthLumaMinus8;
            this.BitDepthChromaMinus8 = bitDepthChromaMinus8;
            this.NalUnitPrefixFormat = nalUnitPrefixFormat;
            this.VpsNalUnits = vpsNalUnits;
            this.SpsNalUnits = spsNalUnits;
            this.PpsNalUnits = ppsNalUnits;
        }

        public bool GeneralTierFlag { get; }
        public H265ProfileIdc GeneralProfileIdc { get; }
        public uint GeneralProfileCompatibilityFlags { get; }
        public byte GeneralLevelIdc { get; }
        public ushort MinSpatialSegmentationIdc { get; }
        public byte ChromaFormatIdc { get; }
        public byte BitDepthLumaMinus8 { get; }
        public byte BitDepthChromaMinus8 { get; }
        public NalUnitPrefixFormat NalUnitPrefixFormat { get; }
        public IReadOnlyList<DataSpan> VpsNalUnits { get; }
        public IReadOnlyList<DataSpan> SpsNalUnits { get; }
        public IReadOnlyList<DataSpan> PpsNalUnits { get; }

        /// <summary>
        /// Gets the size of the serialized object.
        /// </summary>
        public uint Size =>
            26 +
            (uint)this.VpsNalUnits.Sum(set => 2 + set.Length) + 3 +
            (uint)this.SpsNalUnits.Sum(set => 2 + set.Length) + 3 +
            (uint)this.PpsNalUnits.Sum(set => 2 + set.Length);

        /// <summary>
        /// Serializes the current object to an array of bytes.
        /// </summary>
        public DataSpan Serialize()
        {
            // The buffer is sized exactly from Size, so Size and the writer must stay in step or
            // the write overruns or leaves trailing zeros.
            var buffer = new byte[this.Size];
            this.Serialize(new ByteSequenceWriter(buffer));
            return buffer;
        }

        /// <summary>
        /// Serializes the current object to the specified <paramref name="target"/>.
        /// </summary>
        public void Serialize(ByteSequenceWriter target)
        {
            // ***ATTENTION!***
            // 
            // This class is using the raw-value as represented in the source.
            // Some fields are explicitly specified to having a particular value even though the source value is irrelevant in production.
            // As per specification, decoders should not validate those explicit values.
            // In here, we are serializing the raw values for those fields.

            // 0 - 'configurationVersion' (byte)
            BigEndianSerializer.Serialize(SupportedConfigurationVersion, target);

            // 1 - 'general_profile_space' (2-byte)
            // 1 - 'general_tier_flag' (1-byte)
            // 1 - 'general_profile_idc' (5-byte)
            BigEndianSerializer.Serialize((byte)((this.GeneralTierFlag ? 1 << 5 : 0) | (byte)this.GeneralProfileIdc), target);

            // 2 - 'general_profile_compatibility_flags' (4 byte)
            BigEndianSerializer.Serialize(this.GeneralProfileCompatibilityFlags, target);

            // 6 - 'general_constraint_indicator_flags' (6 byte)
            target.Write(new byte[] { 0x80, 0, 0, 0, 0, 0 });

            // 12 - 'general_level_idc' (1-byte)
            BigEndianSerializer.Serialize(this.GeneralLevelIdc, target);

            // 13 - 'reserved' (4-bits)
            // 13 - 'min_spatial_segmentation_idc' (12-bits)
            BigEndianSerializer.Serialize((ushort)(0b1111 << 12 | this.MinSpatialSegmentationIdc), target);

            // 15 - 'reserved' (6-bits)
            // 15 - 'parallelismType' (2-bits)
            BigEndianSerializer.Serialize((byte)(0b111_111_00), target);

            // 16 - 'reserved' (6-bits)
            // 16 - 'chromaFormatIdc' (2-bits)
            BigEndianSerializer.Serialize((byte)(0b111_111_00 | this.ChromaFormatIdc), target);

            // 17 - 'reserved' (5-bits)
            // 17 - 'bitDepthLumaMinus8' (3-bits)
            BigEndianSerializer.Serialize((byte)(0b1_1111_000 | this.BitDepthLumaMinus8), target);

            // 18 - 'reserved' (5-bits)
            // 18 - 'bitDepthChromaMinus8' (3-bits)
            BigEndianSerializer.Serialize((byte)(0b1_1111_000 | this.BitDepthChromaMinus8), target);

            // 19 - 'avgFrameRate' (2 bytes)
            // We do not handle this value so always set this to 0, indicating unspecified average frame rate.
            BigEndianSerializer.Serialize((ushort)0x0_00, target);

            // 21 - 'constantFrameRate' (2-bits)
            // 21 - 'numTemporalLayers' (3-bits)
            // 21 - 'temporalIdNested' (1-bit)
            // 21 - 'lengthSizeMinusOne' (2-bits)
            // We do not handle this value, so set the 3 first fields to 0.
            var constantFrameRate = 0b0;
            // These fields are written as zero; only the length size is taken from the record,
            // from 1, 2 or 4 byte prefixes giving 0, 1 or 3.
            var numTemporalLayers = 0b000;
            var temporalIdNested = 0b0;
            var lengthSizeMinusOne = (byte)(this.NalUnitPrefixFormat.GetPrefixLength() - 1);
            BigEndianSerializer.Serialize(
                (byte)((constantFrameRate << 6) | (numTemporalLayers << 3) | (temporalIdNested << 2) | lengthSizeMinusOne),
                target);

            // 22 - 'numOfArrays' (8-bits)
            BigEndianSerializer.Serialize((byte)3, target);

            // 23 - 'array_completeness' (1-bit)
            // 23 - 'reserved' (1-bit)
            // 23 - 'NAL_unit_type' (6-bits)
            // 24 - 'numNalus' (2-bytes)
            // 26 - 'nalUnitLength' (2-bytes)
            // Variable size - 'nalUnit' (nalUnitLength-bytes)
            SerializeNalUnits(H265NalUnitType.VideoParameterSet, this.VpsNalUnits, target);
            // The arrays are written in VPS, SPS, PPS order and always all three, even when a list
            // is empty, which matches the fixed numOfArrays of 3 and the headers counted in Size.
            SerializeNalUnits(H265NalUnitType.SequenceParameterSet, this.SpsNalUnits, target);
            SerializeNalUnits(H265NalUnitType.PictureParameterSet, this.PpsNalUnits, target);
        }

        /// <summary>
        /// Deserializes an instance of the <see cref="HevcDecoderConfigurationRecord"/> class.
        /// </summary>
        public static HevcDecoderConfigurationRecord Deserialize(ByteArraySpan source)
        {
            // These are assigned only inside ReadParameterSets, which resets them to empty, so an
            // array type missing from the source yields an empty list.
            IReadOnlyList<DataSpan> vpsNalUnits;
            IReadOnlyList<DataSpan> spsNalUnits;
            IReadOnlyList<DataSpan> ppsNalUnits;

            var reader = new ByteSequenceReader(source);

            void ReadParameterSets()
            {
                // If the same type appears twice, the later array replaces the earlier one.
                vpsNalUnits = Array.Empty<DataSpan>();
                spsNalUnits = Array.Empty<DataSpan>();
                ppsNalUnits = Array.Empty<DataSpan>();

                var numNalUnitTypes = BigEndianDeserializer.DeserializeByte(reader);
                
                for (var i = 0; i < numNalUnitTypes; i++)
                {
                    // The top two bits carry array_completeness and a reserved bit, so only the
                    // low six bits give the type.
                    var nalUnitType = (H265NalUnitType)(BigEndianDeserializer.DeserializeByte(reader) & 0x3F);
                    // Units are read before the type is checked so that an unknown type's data is
                    // still consumed and the next array header stays aligned.
                    var nalUnits = DeserializeNalUnits(reader);
                     
                    switch (nalUnitType)
                    {
                        case H265NalUnitType.VideoParameterSet:
                            vpsNalUnits = nalUnits;
                            break;

                        case H265NalUnitType.SequenceParameterSet:
                            spsNalUnits = nalUnits;
                            break;

                        case H265NalUnitType.PictureParameterSet:
                            ppsNalUnits = nalUnits;
                            break;

                        default:
                            Log.Debug($"Unexpected NAL unit type found: {nalUnitType}");
                            break;
                    }
                }
            }

            // The fixed header must be read in this exact field order; each read advances the
            // shared reader.
            Parameter.RequiresNotNull(reader);

            // Parse decoder configuration.
            var configurationVersion = BigEndianDeserializer.DeserializeByte(reader);
            if (configurationVersion != SupportedConfigurationVersion)
            {
                throw new GeneralMediaException($"Unsupported configuration version: {configurationVersion}");
            }

            var generalProfileSpaceTierIdcByte = BigEndianDeserializer.DeserializeByte(reader);

            // The 'general_profile_space' is specified in ITU-T Rec. H.265 V8 (08/2021),
            // however that functionality is not implemented, and therefore it is not
            // processed in this class.

            var generalTierFlag = (generalProfileSpaceTierIdcByte & 1 << 5) == 1 << 5;
            // The profile space bits above the tier flag are discarded, so a non-zero profile
            // space is lost on round trip.
            var generalProfileIdc = (H265ProfileIdc)(generalProfileSpaceTierIdcByte & 0b11111);
            var generalProfileCompatibilityFlags = BigEndianDeserializer.DeserializeUInt32(reader);

            // The constraint flags are skipped here, and Serialize always writes its own fixed
            // constraint bytes instead.
            reader.Read(6); // constraintFlags - not implemented.

            var generalLevelIdc = BigEndianDeserializer.DeserializeByte(reader);

            var reevedByteAndMinSpatialSegmentationIdc = BigEndianDeserializer.DeserializeUInt16(reader);
            
            const ushort ReservedValuePattern = 0b1111;

            // source data must match reserved_value_pattern
            if ((reevedByteAndMinSpatialSegmentationIdc & ReservedValuePattern << 12) != ReservedValuePattern << 12)
            {
                throw new GeneralMediaException("Source data did not match reserved value pattern.");
            }

            ushort minSpatialSegmentationIdc = (ushort)(reevedByteAndMinSpatialSegmentationIdc & 0xFFF);

            // The parallelismType byte is skipped, and Serialize writes it back as a fixed value.
            reader.Read(1); // This byte is reserved and not specified for the decoded.

            // Each of these bytes must have every bit outside the mask set, or parsing throws.
            var chromaFormatIdc = GetValueUsingBitPattern(BigEndianDeserializer.DeserializeByte(reader), 0b011);
            var bitDepthLumaMinus8 = GetValueUsingBitPattern(BigEndianDeserializer.DeserializeByte(reader), 0b111);
            var bitDepthChromaMinus8 = GetValueUsingBitPattern(BigEndianDeserializer.DeserializeByte(reader), 0b111);

            reader.Read(2); // avgFramerate - not implemented.
                
            // The two low bits hold lengthSizeMinusOne, so 3 means a 4-byte length prefix.
            var nalUnitPrefixFormat = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0b11);

            ReadParameterSets();

            return new HevcDecoderConfigurationRecord(
                generalTierFlag,
                generalProfileIdc,
                generalProfileCompatibilityFlags,
                generalLevelIdc,
                minSpatialSegmentationIdc,
                chromaFormatIdc,
                bitDepthLumaMinus8,
                bitDepthChromaMinus8,
                nalUnitPrefixFormat.ToNalUnitPrefixFormat(),
                vpsNalUnits,
                spsNalUnits,
                ppsNalUnits);
        }

        private static void SerializeNalUnits(
            H265NalUnitType nalUnitType,
            IReadOnlyList<DataSpan> nalUnits,
            ByteSequenceWriter target)
        {
            // The top bit sets array_completeness to 1 for every array.
            BigEndianSerializer.Serialize((byte)(0b1000_0000 | (byte)nalUnitType), target);
            // The count and lengths are truncated to 16 bits; more than 65535 units, or a unit
            // longer than that, would produce a wrong record.
            BigEndianSerializer.Serialize((ushort)nalUnits.Count, target);
            foreach (var nalUnit in nalUnits)
            {
                BigEndianSerializer.Serialize((ushort)nalUnit.Length, target);
                target.Write(nalUnit.ToArray());
            }
        }

        /// <summary>
        /// Each unit is a 2-byte big-endian length followed by that many bytes.
        /// </summary>
        private static ReadOnlyCollection<DataSpan> DeserializeNalUnits(ByteSequenceReader source)
        {
            var nalUnitCount = BigEndianDeserializer.DeserializeUInt16(source);
            var nalUnits = new List<DataSpan>();
            for (var i = 0; i < nalUnitCount; i++)
            {
                var nalUnitLength = BigEndianDeserializer.DeserializeUInt16(source);

                // Read the data and add it to the nal-unit list in the record.
                nalUnits.Add(source.Read((uint)nalUnitLength));
            }

            return nalUnits.AsReadOnly();
        }

        private static byte GetValueUsingBitPattern(byte sourceData, byte valuePattern)
        {
            // Every bit outside the value mask is reserved and must be 1; for the mask 0b011 the
            // reserved mask is 0b1111_1100.
            int reservedValuePattern = valuePattern ^ 0xFF;

            // Source data must match reserved_value_pattern
            if ((sourceData & reservedValuePattern) != reservedValuePattern)
            {
                throw new GeneralMediaException("Source data did not match reserved value pattern.");
            }

            return (byte)(sourceData & valuePattern);
        }
    }
}
