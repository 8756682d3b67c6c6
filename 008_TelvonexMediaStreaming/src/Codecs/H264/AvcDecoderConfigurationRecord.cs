namespace Telvonex.MediaStreaming.Codecs.H264
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.MediaExceptions;
    using Telvonex.MediaStreaming.Serialization;

    // See: https://www.iso.org/standard/83553.html ("AVC File Format").
    // See: https://www.vcodex.com/h264avc-sequence-parameter-set-7975e4cf6ed047f3955058f531fb1a25
    // See: https://www.vcodex.com/h264avc-picture-parameter-set-3f69107c7bb841a19296e2b12f217bfc
    internal class AvcDecoderConfigurationRecord
    {
        /// <summary>
        /// The supported configuration version.
        /// </summary>
        private const byte SupportedConfigurationVersion = 1;

        /// <summary>
        /// Creates an instance of the <see cref="AvcDecoderConfigurationRecord"/> class.
        /// </summary>
        public AvcDecoderConfigurationRecord(
            byte avcProfileIndication,
            byte profileCompatibility,
            byte avcLevelIndication,
            byte chromaFormat,
            byte bitDepthLumaMinus8,
            byte bitDepthChromaMinus8,
            NalUnitPrefixFormat nalUnitPrefixFormat,
            IReadOnlyList<DataSpan> sequenceParameterSets,
            IReadOnlyList<DataSpan> pictureParameterSets)
        {
            // Both parameter set lists must be present, since Size and Serialize enumerate them.
            Parameter.Requires(DecoderConfigurationRecordUtilities.IsValidNalUnitPrefixFormat(nalUnitPrefixFormat));
            Parameter.RequiresNotNull(sequenceParameterSets);
            Parameter.RequiresNotNull(pictureParameterSets);

            this.AvcProfileIndication = avcProfileIndication;
            this.ProfileCompatibility = profileCompatibility;
            this.AvcLevelIndication = avcLevelIndication;
            this.ChromaFormat = chromaFormat;
            this.BitDepthLumaMinus8 = bitDepthLumaMinus8;
            this.BitDepthChromaMinus8 = bitDepthChromaMinus8;
            this.NalUnitPrefixFormat = nalUnitPrefixFormat;
            this.SequenceParameterSets = sequenceParameterSets;
            this.PictureParameterSets = pictureParameterSets;
        }

        /// <summary>
        /// Gets the size of the serialized object.
        /// </summary>
        public uint Size =>
            6
            + (uint)this.SequenceParameterSets.Sum(set => 2 + set.Length)
            + 1
            + (uint)this.PictureParameterSets.Sum(set => 2 + set.Length)
            + (IsHighProfile(this.AvcProfileIndication) ? 4u : 0u);

        public byte AvcProfileIndication { get; }
        public byte ProfileCompatibility { get; }
        public byte AvcLevelIndication { get; }
        public byte ChromaFormat { get; }
        public byte BitDepthLumaMinus8 { get; }
        public byte BitDepthChromaMinus8 { get; }
        public NalUnitPrefixFormat NalUnitPrefixFormat { get; }
        public IReadOnlyList<DataSpan> SequenceParameterSets { get; }
        public IReadOnlyList<DataSpan> PictureParameterSets { get; }

        /// <summary>
        /// Serializes the current object to an array of bytes.
        /// </summary>
        public DataSpan Serialize()
        {
            var buffer = new byte[this.Size];
            this.Serialize(new ByteSequenceWriter(buffer));
            return buffer;
        }

        /// <summary>
        /// Serializes the current object to the specified <paramref name="target"/>.
        /// </summary>
        public void Serialize(ByteSequenceWriter target)
        {
            // ***Attention!***
            //
            // This class is using the raw-value as represented in the source.
            // Some fields are explicitly specified to having a particular value even though the source value is irrelevant in production.
            // As per specification, decoders should not validate those explicit values.
            // In here, we are serializing the raw values for those fields.

            // 1 - unsigned int(8) configurationVersion = 1;
            BigEndianSerializer.Serialize(SupportedConfigurationVersion, target);

            // 1 - unsigned int(8) AVCProfileIndication;
            BigEndianSerializer.Serialize(this.AvcProfileIndication, target);

            // 1 - unsigned int(8) profile_compatibility;
            BigEndianSerializer.Serialize(this.ProfileCompatibility, target);

            // 1 - unsigned int(8) AVCLevelIndication;
            BigEndianSerializer.Serialize(this.AvcLevelIndication, target);

            // 6 bits - bit(6) reserved = '111111'b;
            // 2 bits - unsigned int(2) lengthSizeMinusOne;
            // This value is fixed to '11'b (0xFF) since the serializer is only able to write 4-byte NAL size prefixes.
            // See: c#ByteSequenceWriter.Serialize(value, ByteSequenceWriter).
            BigEndianSerializer.Serialize((byte)0xFF, target);

            // 3 bits - bit(3) reserved = '111'b;
            // 5 bits - unsigned int(5) numOfSequenceParameterSets;
            BigEndianSerializer.Serialize((byte)(0b11100000 | (byte)this.SequenceParameterSets.Count), target);

            // n bits - Sequence Parameter Sets
            foreach (var sequenceParameterSet in this.SequenceParameterSets)
            {
                BigEndianSerializer.Serialize((ushort)sequenceParameterSet.Length, target);
                // The space check comes before the write so a short buffer fails clearly rather
                // than part way through a unit.
                target.ThrowIfNotEnoughBytesAvailable(sequenceParameterSet.Length);
                sequenceParameterSet.WriteTo(target.Write);
            }

            // 8 bits - unsigned int(8) numOfPictureParameterSets;
            BigEndianSerializer.Serialize((byte)this.PictureParameterSets.Count, target);

            // n bits - Picture Parameter Sets
            foreach (var pictureParameterSet in this.PictureParameterSets)
            {
                BigEndianSerializer.Serialize((ushort)pictureParameterSet.Length, target);
                target.ThrowIfNotEnoughBytesAvailable(pictureParameterSet.Length);
                pictureParameterSet.WriteTo(target.Write);
            }

            // High Profile
            if (IsHighProfile(this.AvcProfileIndication))
            {
                // 6 bits - bit(6) reserved = '111111'b
                // 2 bits - unsigned int(2) chroma_format
                BigEndianSerializer.Serialize((byte)(0b111111 << 2 | this.ChromaFormat), target);

                // 5 bits - bit(5) reserved = '11111'b;
                // 3 bits - unsigned int(3) bit_depth_luma_minus8
                BigEndianSerializer.Serialize((byte)(0b11111 << 3 | this.BitDepthLumaMinus8), target);

                // 5 bits - bit(5) reserved = '11111'b;
                // 3 bits - unsigned int(3) bit_depth_chroma_minus8
                BigEndianSerializer.Serialize((byte)(0b11111 << 3 | this.BitDepthChromaMinus8), target);

                // 8 bits - unsigned int(8) numOfSequenceParameterSetExt;
                // Hardcoded to 0 indicating zero extensions. To avoid having to implement extension deserializer.
                BigEndianSerializer.Serialize((byte)0, target);
            }
        }

        /// <summary>
        /// Deserializes an instance of the <see cref="AvcDecoderConfigurationRecord"/> class.
        /// </summary>
        public static AvcDecoderConfigurationRecord Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);

            var configurationVersion = BigEndianDeserializer.DeserializeByte(reader);
            if (configurationVersion != SupportedConfigurationVersion)
            {
                throw new GeneralMediaException($"Unsupported configuration version: {configurationVersion}");
            }

            var avcProfileIndication = BigEndianDeserializer.DeserializeByte(reader);
            var profileCompatibility = BigEndianDeserializer.DeserializeByte(reader);
            var avcLevelIndication = BigEndianDeserializer.DeserializeByte(reader);
            // The prefix length is read from the record even though Serialize always writes a
            // 4-byte length.
            var nalUnitPrefixFormat = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0b0000_0011);

            const byte sequenceParameterSetCountMask = 0b00011111;
            // Only five bits carry the count, so at most 31 SPS units fit; Serialize ORs the count
            // into these bits without masking.
            var numOfSequenceParameterSets = (byte)(BigEndianDeserializer.DeserializeByte(reader) & sequenceParameterSetCountMask);

            var sequenceParameterSets = new List<DataSpan>();
            for (var i = 0; i < numOfSequenceParameterSets; i++)
            {
                var length = BigEndianDeserializer.DeserializeUInt16(reader);
                // The length is checked against the remaining data so a truncated record throws
                // instead of reading past the end.
                reader.ThrowIfNotEnoughBytesAvailable(length);
                sequenceParameterSets.Add(reader.Read(length));
            }

            var numOfPictureParameterSets = BigEndianDeserializer.DeserializeByte(reader);
            var pictureParameterSets = new List<DataSpan>();
            for (var i = 0; i < numOfPictureParameterSets; i++)
            {
                var length = BigEndianDeserializer.DeserializeUInt16(reader);
                reader.ThrowIfNotEnoughBytesAvailable(length);
                pictureParameterSets.Add(reader.Read(length));
            }

            // Zeros stand in when the profile is not High or the High fields are absent.
            var chromaFormat = (byte)0;
            var bitDepthLumaMinus8 = (byte)0;
            var bitDepthChromaMinus8 = (byte)0;

            if (IsHighProfile(avcProfileIndication))
            {
                // High profile records may end after the PPS list, so the extra bytes are read
                // only when data remains.
                if (reader.RemainingBytes != 0)
                {
                    chromaFormat = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0b0000_0011);
                    bitDepthLumaMinus8 = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0b0000_0111);
                    bitDepthChromaMinus8 = (byte)(BigEndianDeserializer.DeserializeByte(reader) & 0b0000_0111);
                    var numOfSequenceParameterSetExt = BigEndianDeserializer.DeserializeByte(reader);
                    if (numOfSequenceParameterSetExt != 0)
                    {
                        Log.Warn($"Ignoring {numOfSequenceParameterSetExt} sequence parameter set extensions.");
                    }

                    // The extensions are read only to move past them; their data is dropped and
                    // Serialize always writes zero.
                    for (var i = 0; i < numOfSequenceParameterSetExt; i++)
                    {
                        var length = BigEndianDeserializer.DeserializeUInt16(reader);
                        reader.Read(length);
                    }
                }
                else
                {
                    // Older cameras have High profile indicated without the additional color bytes. 
                    // Older cameras (at least MQ6[1.2.1546.0] and earlier) publish AVCDCR without the additional color bytes.
                    // This will be handled by the SimpleMediaPlayer.ConvertDecoderConfigurationRecordToBox and use the default color box which will give roughly the same colors.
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
                nalUnitPrefixFormat.ToNalUnitPrefixFormat(),
                sequenceParameterSets,
                pictureParameterSets);
        }

        /// <summary>
        /// True if the AVC Decoder Configure Record contains additional color box data.
        /// See 9.17.2 in ISO/IEC 23008-2 for list of High profiles.
        /// </summary>
        private static bool IsHighProfile(byte avcProfileIndication) =>
            avcProfileIndication is
            100 or // High
            110 or // High 10
            122 or // High 4:2:2
            144;   // High 4:4:4
    }
}
