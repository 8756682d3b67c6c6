/*
 * Holds an AVC decoder configuration record and converts it to and from bytes. Size predicts
 * exactly what Serialize(target) writes, and Serialize() sizes its buffer from it, so the two must
 * change together. Deserialize reads the fields in the same order, rejects any configuration
 * version other than 1, and keeps only the low bits of bytes shared with reserved bits. The chroma
 * and bit-depth trailer exists only for profiles IsHighProfile accepts. Parameter set extensions
 * are dropped on read and written as a zero count.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.Serialization;

    // Defined in the ISO/IEC 14496-15 3rd edition
    internal class AvcDecoderConfigurationRecord
    {
        /// <summary>
        /// Empty parameter set lists are allowed and serialize as zero counts. The given list
        /// references are stored as they are.
        /// </summary>
        public AvcDecoderConfigurationRecord(byte avcProfileIndication, byte profileCompatibility,
            byte avcLevelIndication, byte chromaFormat, byte bitDepthLumaMinus8, byte bitDepthChromaMinus8,
            NalUnitPrefixFormat nalUnitPrefixFormat, IReadOnlyList<DataSpan> sequenceParameterSets,
            IReadOnlyList<DataSpan> pictureParameterSets)
        {
            Parameter.Requires(DecoderConfigurationRecordUtilities.IsValidNalUnitPrefixFormat(nalUnitPrefixFormat));
            Parameter.RequiresNotNull(sequenceParameterSets);
            Parameter.RequiresNotNull(pictureParameterSets);

            AvcProfileIndication = avcProfileIndication;
            ProfileCompatibility = profileCompatibility;
            AvcLevelIndication = avcLevelIndication;
            ChromaFormat = chromaFormat;
            BitDepthLumaMinus8 = bitDepthLumaMinus8;
            BitDepthChromaMinus8 = bitDepthChromaMinus8;
            NalUnitPrefixFormat = nalUnitPrefixFormat;
            SequenceParameterSets = sequenceParameterSets;
            PictureParameterSets = pictureParameterSets;
        }

        /// <summary>
        /// The only version Deserialize accepts, and the first byte Serialize writes.
        /// </summary>
        private const byte SupportedConfigurationVersion = 1;

        public uint Size
        {
            get
            {
                // Counts 6 fixed bytes (version, profile, compatibility, level, length-size byte,
                // SPS count byte), 2 length bytes plus the data of each SPS, 1 PPS count byte, 2
                // plus the data of each PPS, and 4 trailer bytes for high profiles. Example: one
                // 20-byte SPS and one 4-byte PPS give 6 + 22 + 1 + 6 = 35 bytes, or 39 when the
                // profile indication is 100.
                return (uint)(6 +
                    (int)(uint)SequenceParameterSets.Sum(set => 2 + set.Length) +
                    1 +
                    (int)(uint)PictureParameterSets.Sum(set => 2 + set.Length) +
                    (IsHighProfile(AvcProfileIndication) ? 4 : 0));
            }
        }

        // From AVCDecoderConfigurationRecord
        public byte AvcProfileIndication { get; }
        public byte ProfileCompatibility { get; }
        public byte AvcLevelIndication { get; }

        // From AvcDecoderConfiguration.SequenceParameterSetExt
        public byte ChromaFormat { get; }
        public byte BitDepthLumaMinus8 { get; }
        public byte BitDepthChromaMinus8 { get; }

        public NalUnitPrefixFormat NalUnitPrefixFormat { get; }
        public IReadOnlyList<DataSpan> SequenceParameterSets { get; }
        public IReadOnlyList<DataSpan> PictureParameterSets { get; }

        /// <summary>
        /// Allocates exactly Size bytes, so every byte Serialize(target) adds must also be counted
        /// in Size.
        /// </summary>
        public DataSpan Serialize()
        {
            var bytes = new byte[Size];
            Serialize(new ByteSequenceWriter(bytes));
            return bytes;
        }

        public void Serialize(ByteSequenceWriter target)
        {
            // AvcDecoderConfiguration
            BigEndianSerializer.Serialize(SupportedConfigurationVersion, target);
            BigEndianSerializer.Serialize(AvcProfileIndication, target);
            BigEndianSerializer.Serialize(ProfileCompatibility, target);
            BigEndianSerializer.Serialize(AvcLevelIndication, target);

            // The length field size follows NalUnitPrefixFormat.
            byte nalUnitLengthFieldInBytes = (byte)NalUnitPrefixFormatExtensions.GetPrefixLength(NalUnitPrefixFormat);
            // 0x3F << 2 is 0xFC, six ones over two zero bits. It is reused below for the chroma
            // format byte. With a 4-byte length prefix the combined byte becomes 0xFC | 3 = 0xFF,
            // and with a 2-byte prefix it becomes 0xFD.
            byte reserved6Bits = (byte)(0x3F << 2);

            // All 6 reserved bits (3F) are set to one, followed by the NAL length field size minus one
            var lengthSizeMinusOne = (byte)(reserved6Bits | (nalUnitLengthFieldInBytes - 1));
            BigEndianSerializer.Serialize(lengthSizeMinusOne, target);

            // The upper 3 bits are set to one followed by 5 bits with number of SPSs
            var reserved3BitsAndNumberOfSequenceParameterSets = (byte)(0x7 << 5 | (byte)SequenceParameterSets.Count);
            // 0x7 << 5 is 0xE0, so the count lands in the low five bits: one SPS gives 0xE1.
            BigEndianSerializer.Serialize(reserved3BitsAndNumberOfSequenceParameterSets, target);
            // Each set is a 16-bit big-endian length followed by its bytes, and the room check
            // runs before the copy. The PPS loop below uses the same layout.
            foreach (var set in SequenceParameterSets)
            {
                BigEndianSerializer.Serialize((ushort)set.Length, target);
                target.ThrowIfNotEnoughBytesAvailable(set.Length);
                set.WriteTo(target.Write);
            }

            // Unlike the SPS count, the PPS count takes a whole byte with no reserved bits.
            BigEndianSerializer.Serialize((byte)PictureParameterSets.Count, target);
            foreach (var set in PictureParameterSets)
            {
                BigEndianSerializer.Serialize((ushort)set.Length, target);
                target.ThrowIfNotEnoughBytesAvailable(set.Length);
                set.WriteTo(target.Write);
            }

            // Uses the same profile test as Size and Deserialize, which keeps the 4 trailer bytes
            // counted, written and read together.
            if (IsHighProfile(AvcProfileIndication))
            {
                // All 6 reserved bits (3F) are set to one
                var reserved6BitsAndChromeFormat = (byte)(reserved6Bits | ChromaFormat);
                BigEndianSerializer.Serialize(reserved6BitsAndChromeFormat, target);

                // 0x1F << 3 is 0xF8, so the bit depth minus 8 fills the low three bits: depth 8 is
                // stored as 0xF8 and depth 10 as 0xFA.
                var reserved5BitsAndBitDepthLumaMinus8 = (byte)(0x1F << 3 | BitDepthLumaMinus8);
                BigEndianSerializer.Serialize(reserved5BitsAndBitDepthLumaMinus8, target);

                var reserved5BitsAndBitDepthChromaMinus8 = (byte)(0x1F << 3 | BitDepthChromaMinus8);
                BigEndianSerializer.Serialize(reserved5BitsAndBitDepthChromaMinus8, target);

                // 0 sequence parameter set extensions
                BigEndianSerializer.Serialize((byte)0, target);
            }
        }

        /// <summary>
        /// Parses in the order Serialize writes. Each parameter set length is checked against the
        /// remaining bytes before the set is read.
        /// </summary>
        public static AvcDecoderConfigurationRecord Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);

            byte configurationVersion = BigEndianDeserializer.DeserializeByte(reader);
            if (configurationVersion != SupportedConfigurationVersion)
            {
                throw new MediaException("Unsupported configuration version: {0}", configurationVersion);
            }

            byte avcProfileIndication = BigEndianDeserializer.DeserializeByte(reader);
            byte profileCompatibility = BigEndianDeserializer.DeserializeByte(reader);
            byte avcLevelIndication = BigEndianDeserializer.DeserializeByte(reader);

            byte reserved6BitsAndLengthSizeMinusOne = BigEndianDeserializer.DeserializeByte(reader);
            // Only the two low bits carry the length size minus one, so 0xFF yields 3, meaning
            // 4-byte length fields, and 0xFD yields 1. The reserved bits are ignored rather than
            // checked.
            byte nalUnitLengthFieldInBytesMinusOne = (byte)(reserved6BitsAndLengthSizeMinusOne & 0x3);

            var sequenceParameterSets = new List<DataSpan>();
            // Masking with 0x1F drops the three reserved bits, so 0xE1 gives a count of 1 and at
            // most 31 sets are read.
            byte reserved3BitsAndNumberOfSequenceParameterSets = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0x1F);
            for (int x = 0; x < reserved3BitsAndNumberOfSequenceParameterSets; x++)
            {
                uint sequenceParameterSetLength = BigEndianDeserializer.DeserializeUInt16(reader);
                reader.ThrowIfNotEnoughBytesAvailable(sequenceParameterSetLength);
                sequenceParameterSets.Add(reader.Read(sequenceParameterSetLength));
            }

            byte numberOfPictureParameterSets = BigEndianDeserializer.DeserializeByte(reader);
            var pictureParameterSets = new List<DataSpan>();
            for (int x = 0; x < numberOfPictureParameterSets; x++)
            {
                uint pictureParameterSetLength = BigEndianDeserializer.DeserializeUInt16(reader);
                reader.ThrowIfNotEnoughBytesAvailable(pictureParameterSetLength);
                pictureParameterSets.Add(reader.Read(pictureParameterSetLength));
            }

            byte chromaFormat = 0;
            byte bitDepthLumaMinus8 = 0;
            byte bitDepthChromaMinus8 = 0;
            // High-profile records that end right after the PPS list are accepted. Chroma format
            // and bit depths then stay at zero, and the gap is logged.
            if (IsHighProfile(avcProfileIndication))
            {
                // Workaround seen in other decoders
                if (reader.RemainingBytes != 0)
                {
                    byte reserved6BitsAndChromeFormat = BigEndianDeserializer.DeserializeByte(reader);
                    chromaFormat = (byte)(reserved6BitsAndChromeFormat & 0x3);

                    byte reserved5BitsAndBitDepthLumaMinus8 = BigEndianDeserializer.DeserializeByte(reader);
                    // As with the chroma byte, only the low bits count: 0xFA gives a luma bit
                    // depth minus 8 of 2.
                    bitDepthLumaMinus8 = (byte)(reserved5BitsAndBitDepthLumaMinus8 & 0x7);

                    byte reserved5BitsAndBitDepthChromaMinus8 = BigEndianDeserializer.DeserializeByte(reader);
                    bitDepthChromaMinus8 = (byte)(reserved5BitsAndBitDepthChromaMinus8 & 0x7);

                    byte numberOfSequenceParameterSetExtensions = BigEndianDeserializer.DeserializeByte(reader);
                    if (numberOfSequenceParameterSetExtensions != 0)
                    {
                        Log.Warn($"Ignoring {numberOfSequenceParameterSetExtensions} sequence parameter set extensions.");
                    }
                    // Each extension is a 16-bit length and its bytes. They are read past so the
                    // reader position stays consistent, but none are stored, and Serialize writes
                    // a zero count instead.
                    for (int x = 0; x < numberOfSequenceParameterSetExtensions; x++)
                    {
                        // Not handling the extensions at this point
                        uint extensionLength = BigEndianDeserializer.DeserializeUInt16(reader);
                        reader.Read(extensionLength);
                    }
                }
                else
                {
                    Log.Info("High profile data is missing.");
                }
            }

            return new AvcDecoderConfigurationRecord(
                avcProfileIndication,
                profileCompatibility,
                avcLevelIndication,
                chromaFormat,
                bitDepthLumaMinus8,
                bitDepthChromaMinus8,
                DecoderConfigurationRecordUtilities.ToNalUnitPrefixFormat(nalUnitLengthFieldInBytesMinusOne),
                sequenceParameterSets,
                pictureParameterSets);
        }

        /// <summary>
        /// Selects the profile indications for which the record carries the 4-byte chroma and
        /// bit-depth trailer. Size, Serialize and Deserialize all call it, so changing the cases
        /// here changes all three together.
        /// </summary>
        private static bool IsHighProfile(byte avcProfileIndication)
        {
            switch (avcProfileIndication)
            {
                case 100:
                case 110:
                case 122:
                case 144:
                    return true;
                default:
                    return false;
            }
        }
    }
}
