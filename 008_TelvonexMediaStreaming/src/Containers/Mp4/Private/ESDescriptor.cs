/*
 * Reads and writes an MPEG-4 ES descriptor that holds an elementary stream ID and one nested
 * decoder configuration descriptor. Serialize emits the base descriptor header, the ID, a zero
 * flags byte and then the nested descriptor, so the optional dependence, URL and OCR fields are
 * never written. Deserialize walks the flags to skip whichever optional fields are present, then
 * requires the next descriptor to be a decoder configuration.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class ESDescriptor : BaseDescriptor
{
    public ESDescriptor(ushort esID, DecoderConfigDescriptor decoderConfigDescriptor)
    {
        EsID = esID;
        DecoderConfigDescriptor = decoderConfigDescriptor;
    }

    public override ElementaryStreamDescriptorTag Tag => ElementaryStreamDescriptorTag.EsDescrTag;
    /// <summary>
    /// Two bytes of ID plus one flags byte plus the full size of the nested decoder descriptor; for
    /// example, a 20-byte nested descriptor gives 23.
    /// </summary>
    public override byte ContentSize => (byte)(sizeof(ushort) + sizeof(byte) + DecoderConfigDescriptor.Size);
    public ushort EsID { get; }
    public DecoderConfigDescriptor DecoderConfigDescriptor { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        BigEndianSerializer.Serialize(EsID, target);
        // A zero flags byte matches ContentSize, which counts none of the optional fields.
        BigEndianSerializer.Serialize((byte)0, target);

        DecoderConfigDescriptor.Serialize(target);
    }

    public static ESDescriptor Deserialize(ByteArraySpan contentSource)
    {
        var reader = new ByteSequenceReader(contentSource);
        var esId = BigEndianDeserializer.DeserializeUInt16(reader);
        // The optional fields are skipped in the order the flags are tested, which leaves the
        // reader on the nested descriptor header; for example, with only the URL flag set and a
        // length byte of 5, six bytes are skipped.
        var flags = (ElementaryStreamDescriptorFlags)reader.Read();
        // size = 2 bytes
        if (flags.HasFlag(ElementaryStreamDescriptorFlags.StreamDependenceFlag))
            reader.Read(2);
        // size = 1 byte for url length + url length.
        if (flags.HasFlag(ElementaryStreamDescriptorFlags.UrlFlag))
        {
            var urlLength = reader.Read();
            reader.Read(urlLength);
        }
        // size = 2 bytes
        if (flags.HasFlag(ElementaryStreamDescriptorFlags.OcrStreamFlag))
            reader.Read(2);
        var decoderDescriptorFields = BaseDescriptorFields.Deserialize(reader);
        // Only a decoder configuration descriptor may follow here; any other tag aborts with an
        // exception.
        if (decoderDescriptorFields.DescriptorTag != ElementaryStreamDescriptorTag.DecoderConfigDescrTag)
            throw new GeneralMediaException($"Unexpected Elementary Stream Descriptor tag: {decoderDescriptorFields.DescriptorTag}");
        // The nested content is read as its own span, so DecoderConfigDescriptor.Deserialize sees
        // exactly ContentSize bytes.
        var decoderDescriptorSource = reader.Read(decoderDescriptorFields.ContentSize);
        var decoderConfigDescriptor = DecoderConfigDescriptor.Deserialize(decoderDescriptorSource);
        return new ESDescriptor(esId, decoderConfigDescriptor);
    }
}
