/*
 * Models the HEVC decoder configuration record carried in MP4 sample entries and converts it to
 * and from its byte layout. The constructor checks the chroma format and the NAL unit prefix
 * format. Serialize writes the fixed fields, packing each small value into a byte whose unused
 * bits are written as ones, and then writes three parameter-set arrays in VPS, SPS, PPS order.
 * Deserialize reverses this, rejects any byte whose reserved bits are not all ones, and fills each
 * list from whichever arrays are present. Size must match exactly what Serialize writes, because
 * the array-returning overload allocates that many bytes.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal class HevcDecoderConfigurationRecord {
        /// <summary>
        /// Deserialize reads a record only if its first byte equals this value, and Serialize
        /// always writes this value first.
        /// </summary>
        private const byte SupportedConfigurationVersion = 1;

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
            IReadOnlyList<DataSpan> ppsNalUnits) {
            // When written, the chroma format occupies only the two low bits of its byte, so only
            // values 0 to 3 are accepted.
            Parameter.Requires(chromaFormatIdc <= 3, "Invalid chromaFormatIdc: {0}", chromaFormatIdc);
            Parameter.Requires(DecoderConfigurationRecordUtilities.IsValidNalUnitPrefixFormat(nalUnitPrefixFormat));

            GeneralTierFlag = generalTierFlag;
            GeneralProfileIdc = generalProfileIdc;
            GeneralProfileCompatibilityFlags = generalProfileCompatibilityFlags;
            GeneralLevelIdc = generalLevelIdc;
            MinSpatialSegmentationIdc = minSpatialSegmentationIdc;
            ChromaFormatIdc = chromaFormatIdc;
            BitDepthLumaMinus8 = bitDepthLumaMinus8;
            BitDepthChromaMinus8 = bitDepthChromaMinus8;
            NalUnitPrefixFormat = nalUnitPrefixFormat;
            VpsNalUnits = vpsNalUnits;
            SpsNalUnits = spsNalUnits;
            PpsNalUnits = ppsNalUnits;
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
        /// The 23 fixed bytes, plus 3 for the first array's type byte and 16-bit count, give 26.
        /// Each further array adds 3, and each NAL unit adds a 2-byte length plus its data. For
        /// example, one 24-byte VPS, one 40-byte SPS and one 8-byte PPS give 26 + 26 + 3 + 42 + 3 +
        /// 10 = 110.
        /// </summary>
        public uint Size =>
            26 +
            (uint)VpsNalUnits.Sum(set => 2 + set.Length) +
            3 +
            (uint)SpsNalUnits.Sum(set => 2 + set.Length) +
            3 +
            (uint)PpsNalUnits.Sum(set => 2 + set.Length);

        public DataSpan Serialize() {
            var result = new byte[Size];
            Serialize(new ByteSequenceWriter(result));
            return result;
        }

        public void Serialize(ByteSequenceWriter target) {
            BigEndianSerializer.Serialize(SupportedConfigurationVersion, target);
            // The tier flag goes into bit 5 and the profile value into the low five bits; the top
            // two bits stay zero.
            BigEndianSerializer.Serialize((byte)((GeneralTierFlag ? 1 << 5 : 0) | (byte)GeneralProfileIdc), target);
            BigEndianSerializer.Serialize(GeneralProfileCompatibilityFlags, target);
            // Six constant bytes are written here, and Deserialize skips these six bytes without
            // checking them.
            target.Write(new byte[] { 0x80, 0x00, 0x00, 0x00, 0x00, 0x00 }); // "Indicator".
            BigEndianSerializer.Serialize(GeneralLevelIdc, target);
            // The top four bits are set as reserved ones and the value takes the low twelve bits;
            // Deserialize rejects the word if those four bits are not all ones.
            BigEndianSerializer.Serialize((ushort)(0b1111_0000_0000_0000 | MinSpatialSegmentationIdc), target);
            // The parallelism byte is written as reserved ones with a zero value in its low two
            // bits, and Deserialize skips it.
            BigEndianSerializer.Serialize((byte)0b1111_1100, target);
            BigEndianSerializer.Serialize((byte)(0b1111_1100 | ChromaFormatIdc), target);
            BigEndianSerializer.Serialize((byte)(0b1111_1000 | BitDepthLumaMinus8), target);
            BigEndianSerializer.Serialize((byte)(0b1111_1000 | BitDepthChromaMinus8), target);
            BigEndianSerializer.Serialize((ushort)0, target); // avgFrameRate.
            // The field holds the prefix length minus one, so a four-byte prefix is written as 3
            // and a two-byte prefix as 1.
            var unitPrefixLength = (byte)(NalUnitPrefixFormatExtensions.GetPrefixLength(NalUnitPrefixFormat) - 1);
            // The other fields of this byte are written as zero, which leaves only the length
            // value in the low two bits.
            BigEndianSerializer.Serialize((byte)((0 << 6) | (0 << 3) | (0 << 2) | unitPrefixLength), target);
            // The count is fixed at three because all three arrays are always written; an empty
            // list is written with a zero unit count.
            BigEndianSerializer.Serialize((byte)3, target); // Nr of entries in nalUnit array.

            SerializeNalUnits(H265NalUnitType.VideoParameterSet, VpsNalUnits, target);
            SerializeNalUnits(H265NalUnitType.SequenceParameterSet, SpsNalUnits, target);
            SerializeNalUnits(H265NalUnitType.PictureParameterSet, PpsNalUnits, target);
        }

        public static HevcDecoderConfigurationRecord Deserialize(ByteArraySpan source) {
            var reader = new ByteSequenceReader(source);

            Parameter.RequiresNotNull(reader, nameof(reader));

            var firstByte = BigEndianDeserializer.DeserializeByte(reader);

            if (firstByte != SupportedConfigurationVersion) {
                throw new MediaException("Unsupported configuration version: {0}", firstByte);
            }

            var profileSpaceTierAndIdc = BigEndianDeserializer.DeserializeByte(reader);

            // Bit 5 is the tier flag and the low five bits are the profile; the top two bits are
            // ignored.
            var generalTierFlag = (profileSpaceTierAndIdc & 0b00100000) == 0b00100000;
            var generalProfileIdc = (H265ProfileIdc)(profileSpaceTierAndIdc & 0b00011111);
            var profileCompatibilityFlags = BigEndianDeserializer.DeserializeUInt32(reader);
            reader.Read(6); // Constraint indicator flags.
            var generalLevelIdc = BigEndianDeserializer.DeserializeByte(reader);
            var value = BigEndianDeserializer.DeserializeUInt16(reader);
            if ((value & 0b_1111_0000_0000_0000) != 0b_1111_0000_0000_0000) {
                throw new MediaException("Source data did not match reserved value pattern.");
            }
            // Keeps the low twelve bits; for example, 0xF01E gives 0x01E = 30.
            var minSpatialSegmentationIdc = (ushort)(value & 0b0_1111_1111_1111);
            reader.Read(1); // parallelismType.
            var chromaFormatIdc = GetValueUsingBitPattern(BigEndianDeserializer.DeserializeByte(reader), 0b_0000_0011);
            var bitDepthLumaMinus8 = GetValueUsingBitPattern(BigEndianDeserializer.DeserializeByte(reader), 0b_0000_0111);
            var bitDepthChromaMinus8 = GetValueUsingBitPattern(BigEndianDeserializer.DeserializeByte(reader), 0b_0000_0111);
            reader.Read(2); // avgFrameRate.
            // Only the low two bits of this byte are used, and they are mapped to a prefix format;
            // the constructor's validity check is then applied to the result.
            var constantFrameRate = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0b_0000_0011);
            var nalUnitPrefixFormat = DecoderConfigurationRecordUtilities.ToNalUnitPrefixFormat(constantFrameRate);

            IReadOnlyList<DataSpan> vpsNalUnits;
            IReadOnlyList<DataSpan> spsNalUnits;
            IReadOnlyList<DataSpan> ppsNalUnits;
            ReadParameterSets();

            return new HevcDecoderConfigurationRecord(
                generalTierFlag,
                generalProfileIdc,
                profileCompatibilityFlags,
                generalLevelIdc,
                minSpatialSegmentationIdc,
                chromaFormatIdc,
                bitDepthLumaMinus8,
                bitDepthChromaMinus8,
                nalUnitPrefixFormat,
                vpsNalUnits,
                spsNalUnits,
                ppsNalUnits);

            void ReadParameterSets() {
                // A type absent from the data stays an empty list; if a type appears twice, its
                // later array replaces the earlier one.
                vpsNalUnits = new DataSpan[0];
                spsNalUnits = new DataSpan[0];
                ppsNalUnits = new DataSpan[0];

                var numberOfSets = BigEndianDeserializer.DeserializeByte(reader);

                for (var i = 0; i < numberOfSets; i++) {
                    // The top two bits of the array header byte are masked off, leaving the
                    // six-bit NAL unit type.
                    var nalUnitType = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0b_0011_1111);
                    // The units are read before the type is checked, so an unknown type throws
                    // only after its array has been consumed.
                    var nalUnits = DeserializeNalUnits(reader);

                    switch ((H265NalUnitType)nalUnitType) {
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
                            throw new MediaException("Invalid NAL unit type: {0}", nalUnitType);
                    }
                }
            }
        }

        private static void SerializeNalUnits(H265NalUnitType nalUnitType, IReadOnlyList<DataSpan> nalUnits, ByteSequenceWriter target) {
            // The top bit is set alongside the type, and Deserialize masks off both upper bits
            // when it reads the byte back.
            BigEndianSerializer.Serialize((byte)(128 | (byte)nalUnitType), target);
            BigEndianSerializer.Serialize((ushort)nalUnits.Count, target);
            foreach (var dataSpan in nalUnits) {
                BigEndianSerializer.Serialize((ushort)dataSpan.Length, target);
                target.Write(dataSpan.ToArray());
            }
        }

        private static IReadOnlyList<DataSpan> DeserializeNalUnits(ByteSequenceReader source) {
            uint nrOfUnits = BigEndianDeserializer.DeserializeUInt16(source);
            var result = new List<DataSpan>();
            for (var i = 0; i < nrOfUnits; i++) {
                uint nalUnitLength = BigEndianDeserializer.DeserializeUInt16(source);
                result.Add(source.Read(nalUnitLength));
            }
            return result;
        }

        /// <summary>
        /// All bits outside valuePattern must be ones. With pattern 0b11 the inverted mask is
        /// 0b1111_1100, so 0xFD returns 1, while 0x7D throws because bit 7 is clear.
        /// </summary>
        private static byte GetValueUsingBitPattern(byte sourceData, byte valuePattern) {
            var invertedPattern = (byte)byte.MaxValue ^ valuePattern;
            if ((sourceData & invertedPattern) != invertedPattern) {
                throw new MediaException("Source data did not match reserved value pattern.");
            }
            return (byte)(sourceData & valuePattern);
        }
    }
}
