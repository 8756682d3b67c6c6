/*
 * Describes the decoder configuration within an elementary stream descriptor: object type, stream
 * type, a 24-bit buffer size, two 32-bit bit rates, and an optional nested decoder-specific info
 * descriptor. Serialize writes the tag and size through the base class, then these fields in
 * order. Deserialize receives only the content bytes and reads the same layout. It skips the bit
 * rates and parses nested info only for the video and audio object types.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Decoder configuration descriptor.
/// </summary>
internal class DecoderConfigDescriptor : BaseDescriptor
{
    private const uint DecoderMaxBitRateLength = sizeof(uint);
    private const uint DecoderAverageBitRateLength = sizeof(uint);

    public DecoderConfigDescriptor(ObjectTypeIndication objectTypeIndication, StreamType streamType, uint bufferSize, DecoderSpecificInfo? decoderSpecificInfo)
    {
        this.ObjectTypeIndication = objectTypeIndication;
        this.StreamType = streamType;
        this.BufferSize = bufferSize;
        this.DecoderSpecificInfo = decoderSpecificInfo;
    }

    public override ElementaryStreamDescriptorTag Tag => ElementaryStreamDescriptorTag.DecoderConfigDescrTag;
    /// <summary>
    /// Without decoder info the content is 1 + 1 + 3 + 4 + 4 = 13 bytes. A nested descriptor adds
    /// its full Size, including its own 2 header bytes. The byte cast limits the total to 255.
    /// </summary>
    public override byte ContentSize => (byte)(1 // ObjectTypeIdentifier
        + 1                                      // Stream Type
        + 3                                      // BufferSize
        + DecoderMaxBitRateLength
        + DecoderAverageBitRateLength
        + (this.DecoderSpecificInfo?.Size ?? 0));

    /// <summary>
    /// Gets <see cref="ObjectTypeIndication"/>.
    /// </summary>
    public ObjectTypeIndication ObjectTypeIndication { get; }

    /// <summary>
    /// Gets <see cref="StreamType"/>.
    /// </summary>
    public StreamType StreamType { get; }

    /// <summary>
    /// Gets buffer size.
    /// </summary>
    public uint BufferSize { get; }

    /// <summary>
    /// Gets an instance of a <see cref="DecoderSpecificInfo"/>.
    /// </summary>
    public DecoderSpecificInfo? DecoderSpecificInfo { get; }

    /// <inheritdoc/>
    // ObjectTypeIndication spec: Table 5 - MPEG-4 Audio Object Types, in ISO/IEC 14496-3
    // StreamType spec: Table 7 - streamType Values, ISO/IEC 14496-1
    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);

        BigEndianSerializer.Serialize((byte)this.ObjectTypeIndication, target);
        // The stream type goes into the upper six bits with the low bit set. For example, stream
        // type 5 becomes (5 << 2) | 1 = 0x15.
        BigEndianSerializer.Serialize((byte)(((byte)this.StreamType << 2) | 1), target);

        // The 32-bit size is written big-endian into a scratch array, and only its low three
        // bytes, at offset 1 with length 3, are copied out. A value above 0xFFFFFF therefore loses
        // its top byte.
        var bufferSize = new byte[4];
        BigEndianSerializer.Serialize(BufferSize, new ByteSequenceWriter(bufferSize));
        target.Write(bufferSize, 1u, 3u);

        // Both the maximum and the average bit rate are written as the fixed value 192000.
        // Deserialize skips these 8 bytes.
        BigEndianSerializer.Serialize(192000, target);
        BigEndianSerializer.Serialize(192000, target);

        this.DecoderSpecificInfo?.Serialize(target);
    }

    public static DecoderConfigDescriptor Deserialize(ByteArraySpan contentSource)
    {
        var reader = new ByteSequenceReader(contentSource);

        byte objectTypeIndication = BigEndianDeserializer.DeserializeByte(reader);
        // The mask keeps the upper six bits and the shift drops the two low bits, undoing the
        // packing done in Serialize.
        var streamType = (StreamType)((reader.Read() & 0xFC) >> 2);
        // Arguments are read left to right, and a zero byte is prefixed to rebuild a 32-bit value.
        // For example, the bytes 00 10 00 read as 4096.
        uint bufferSize = BigEndianDeserializer.DeserializeUInt32(new ByteSequenceReader(new byte[] { 0, reader.Read(), reader.Read(), reader.Read() }));

        reader.Read(DecoderMaxBitRateLength + DecoderAverageBitRateLength); // Bit rates are skipped

        // Only the video and audio object types parse a nested descriptor. For any other type the
        // method returns null and any remaining bytes stay unread.
        var decoderSpecificInfo = GetDecoderSpecificInfo((ObjectTypeIndication)objectTypeIndication, reader);

        return new DecoderConfigDescriptor((ObjectTypeIndication)objectTypeIndication, streamType, bufferSize, decoderSpecificInfo);
    }

    private static DecoderSpecificInfo? GetDecoderSpecificInfo(ObjectTypeIndication objectTypeIndicationId, ByteSequenceReader reader)
    {
        switch (objectTypeIndicationId)
        {
            case Mp4.Private.ObjectTypeIndication.Mp4Video:
                return new Mp4VisualDecoderSpecificInfo(GetDecoderSpecificInfoData(reader));

            case Mp4.Private.ObjectTypeIndication.Mp4Audio:
                return Mp4AudioDecoderSpecificInfo.Deserialize(GetDecoderSpecificInfoData(reader));
        }

        return null;
    }

    private static ByteArraySpan GetDecoderSpecificInfoData(ByteSequenceReader reader)
    {
        // Reads the nested descriptor's tag and variable-length size from the same reader.
        // Anything other than a decoder-specific info tag throws.
        var decSpecificInfoDescriptorFields = Mp4.Private.BaseDescriptorFields.Deserialize(reader);

        if (decSpecificInfoDescriptorFields.DescriptorTag != ElementaryStreamDescriptorTag.DecSpecificInfoTag)
        {
            throw new GeneralMediaException(
                $"Unexpected Elementary Stream Descriptor tag: {decSpecificInfoDescriptorFields.DescriptorTag}");
        }

        // Exactly ContentSize bytes are returned as the payload, leaving the reader just past the
        // nested descriptor.
        return reader.Read(decSpecificInfoDescriptorFields.ContentSize);
    }
}
