/*
 * Builds and parses the elementary stream descriptor that wraps a decoder configuration
 * descriptor. Serialize writes the tag and size, a 16-bit stream id, a zero flags byte and then
 * the nested decoder config. Deserialize reads the id and flags, skips whichever optional fields
 * the flags announce, then requires a decoder config descriptor and parses its content.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class ESDescriptor : BaseDescriptor
    {
        private const int EsIdAndFlagsSize = 3;
        private const byte DefaultEsDescriptorFields = 0;

        public ESDescriptor(ushort esID, DecoderConfigDescriptor decoderConfigDescriptor)
        {
            EsID = esID;
            DecoderConfigDescriptor = decoderConfigDescriptor;
        }

        public override ElementaryStreamDescriptorTag Tag => ElementaryStreamDescriptorTag.EsDescrTag;

        /// <summary>
        /// For an AAC track: decoder-specific info 2 + 2 = 4, decoder config 2 + 13 + 4 = 19, so
        /// content is 3 + 19 = 22 and Size is 24.
        /// </summary>
        public override byte ContentSize => (byte)(EsIdAndFlagsSize + DecoderConfigDescriptor.Size);

        public ushort EsID { get; }

        public DecoderConfigDescriptor DecoderConfigDescriptor { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize(EsID, target);
            // A zero flags byte means no dependency id, URL or OCR id follow, so the decoder
            // config comes right after.
            BigEndianSerializer.Serialize(DefaultEsDescriptorFields, target);

            DecoderConfigDescriptor.Serialize(target);
        }

        public static ESDescriptor Deserialize(ByteArraySpan contentSource)
        {
            var reader = new ByteSequenceReader(contentSource);

            var esIdDescriptor = BigEndianDeserializer.DeserializeUInt16(reader);
            var fieldValues = (ElementaryStreamDescriptorFlags)reader.Read();

            if (fieldValues.HasFlag(ElementaryStreamDescriptorFlags.StreamDependenceFlag))
            {
                const int DependsOnEsIdSize = 2;
                reader.Read(DependsOnEsIdSize);
            }

            if (fieldValues.HasFlag(ElementaryStreamDescriptorFlags.UrlFlag))
            {
                // The URL is skipped using its one-byte length prefix.
                var urlLength = reader.Read();
                reader.Read(urlLength);
            }

            if (fieldValues.HasFlag(ElementaryStreamDescriptorFlags.OcrStreamFlag))
            {
                const int OCR_ESIDSize = 2;
                reader.Read(OCR_ESIDSize);
            }

            var decoderConfigFields = BaseDescriptorFields.Deserialize(reader);
            if (decoderConfigFields.DescriptorTag != ElementaryStreamDescriptorTag.DecoderConfigDescrTag)
            {
                throw new MediaException(
                    "Unexpected Elementary Stream Descriptor tag: {0}",
                    decoderConfigFields.DescriptorTag);
            }

            // Only the announced content bytes are handed on, so any descriptors after the decoder
            // config are not read.
            var decoderConfigDescriptor = DecoderConfigDescriptor.Deserialize(reader.Read((uint)decoderConfigFields.ContentSize));

            return new ESDescriptor(esIdDescriptor, decoderConfigDescriptor);
        }
    }
}
