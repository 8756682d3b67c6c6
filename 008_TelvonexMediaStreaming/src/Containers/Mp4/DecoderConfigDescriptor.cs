/*
 * Builds and parses the decoder configuration descriptor nested in an ES descriptor: object type,
 * stream type, a 24-bit buffer size, two 32-bit bitrates and an optional decoder-specific info
 * descriptor. Serialize writes the tag and size through the base class, then the fields in that
 * order, appending the decoder-specific info when present. Deserialize reads the content bytes in
 * the same order, skips the bitrates, and parses the trailing decoder-specific info only for
 * MPEG-4 video and audio object types.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class DecoderConfigDescriptor : BaseDescriptor
    {
        private const uint DecoderMaxBitRateLength = 4;
        private const uint DecoderAverageBitRateLength = 4;
        /// <summary>
        /// 13 = 1 byte object type + 1 byte stream type and flags + 3 bytes buffer size + 4 bytes
        /// max bitrate + 4 bytes average bitrate.
        /// </summary>
        private const int DecoderConfigContentSizeWithoutDecoderData = 13;
        /// <summary>
        /// 252 is 0b11111100, keeping the 6 stream-type bits and dropping the upstream and reserved
        /// bits.
        /// </summary>
        private const byte StreamTypeMask = 252;
        private const byte ReservedBit = 1;

        public DecoderConfigDescriptor(
            ObjectTypeIndication objectTypeIndication,
            StreamType streamType,
            uint bufferSize,
            DecoderSpecificInfo decoderSpecificInfo)
        {
            ObjectTypeIndication = objectTypeIndication;
            StreamType = streamType;
            BufferSize = bufferSize;
            DecoderSpecificInfo = decoderSpecificInfo;
        }

        public override ElementaryStreamDescriptorTag Tag => ElementaryStreamDescriptorTag.DecoderConfigDescrTag;

        /// <summary>
        /// Adds the full size, header included, of the decoder-specific info; a 4-byte audio info
        /// gives 13 + 4 = 17.
        /// </summary>
        public override byte ContentSize => (byte)(DecoderConfigContentSizeWithoutDecoderData + (DecoderSpecificInfo?.Size ?? 0));

        public ObjectTypeIndication ObjectTypeIndication { get; }

        public StreamType StreamType { get; }

        public uint BufferSize { get; }

        public DecoderSpecificInfo DecoderSpecificInfo { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize((byte)ObjectTypeIndication, target);

            // The StreamType is the first 6 bits, followed by the upstream flag (0) and the reserved bit (1).
            var streamTypeValue = (byte)((byte)StreamType << 2 | ReservedBit);
            // For a stream type of 5 this writes 0x15: 5 << 2 = 0x14, plus the reserved bit.
            BigEndianSerializer.Serialize(streamTypeValue, target);

            // The 24-bit buffer size is serialized by serializing a uint32 value to a buffer from which
            // we only extract the 3 least significant bytes, discarding the most significant one.
            // JTC1/SC29/WG11 N6970: 7.3.2.6.2 describes BufferSizeDB as a 24bit uint
            const int Uint24Length = 3;

            var bufferSizeBuffer = new byte[sizeof(uint)];
            BigEndianSerializer.Serialize(BufferSize, new ByteSequenceWriter(bufferSizeBuffer));
            // Starting at index 1 drops the top byte: 0x00012345 writes 01 23 45, and a value
            // above 0xFFFFFF loses its high byte.
            target.Write(bufferSizeBuffer, 1, Uint24Length);

            // These fixed values are written whatever a parsed descriptor carried, since
            // Deserialize skips the bitrates and keeps none.
            const uint MaxBitRate = 192000;
            BigEndianSerializer.Serialize(MaxBitRate, target);

            const uint AverageBitRate = 192000;
            BigEndianSerializer.Serialize(AverageBitRate, target);

            DecoderSpecificInfo?.Serialize(target);
        }

        public static DecoderConfigDescriptor Deserialize(ByteArraySpan contentSource)
        {
            var reader = new ByteSequenceReader(contentSource);

            var objectTypeIndicationValue = BigEndianDeserializer.DeserializeByte(reader);
            var streamType = (StreamType)((reader.Read() & StreamTypeMask) >> 2);

            // A zero high byte is prepended to the three buffer-size bytes so they read as a
            // big-endian uint32; 01 23 45 yields 0x00012345.
            var bufferSize = BigEndianDeserializer.DeserializeUInt32(new ByteSequenceReader(new byte[] { 0, reader.Read(), reader.Read(), reader.Read() }));
            reader.Read(DecoderMaxBitRateLength + DecoderAverageBitRateLength); // skip MaxBitRate and AverageBitRate

            var decoderSpecificInfo = GetDecoderSpecificInfo((ObjectTypeIndication)objectTypeIndicationValue, reader);

            return new DecoderConfigDescriptor(
                (ObjectTypeIndication)objectTypeIndicationValue,
                streamType,
                bufferSize,
                decoderSpecificInfo);
        }

        private static DecoderSpecificInfo GetDecoderSpecificInfo(ObjectTypeIndication objectTypeIndicationId, ByteSequenceReader reader)
        {
            // Any other object type yields null and leaves the remaining bytes unread, so
            // ContentSize of the result then counts no decoder-specific info.
            switch (objectTypeIndicationId)
            {
                case ObjectTypeIndication.Mp4Video:
                    var decoderSpecificInfoData = GetDecoderSpecificInfoData(reader);
                    return new Mp4VisualDecoderSpecificInfo(decoderSpecificInfoData);

                case ObjectTypeIndication.Mp4Audio:
                    var mp4AudioDecoderSpecificInfoData = GetDecoderSpecificInfoData(reader);
                    return Mp4AudioDecoderSpecificInfo.Deserialize(mp4AudioDecoderSpecificInfoData);
            }

            return null;
        }

        private static ByteArraySpan GetDecoderSpecificInfoData(ByteSequenceReader reader)
        {
            // Reads the nested descriptor's tag and variable-length size, then returns exactly
            // that many content bytes.
            var baseDescriptorFields = BaseDescriptorFields.Deserialize(reader);

            if (baseDescriptorFields.DescriptorTag != ElementaryStreamDescriptorTag.DecSpecificInfoTag)
            {
                throw new MediaException(
                    "Unexpected Elementary Stream Descriptor tag: {0}",
                    baseDescriptorFields.DescriptorTag);
            }

            var decoderInfoBytes = reader.Read((uint)baseDescriptorFields.ContentSize);
            return decoderInfoBytes;
        }
    }
}
