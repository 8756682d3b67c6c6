/*
 * Wraps an elementary-stream descriptor in a full box. Deserialize reads version and flags, then
 * walks the remaining bytes as a sequence of tagged descriptors and decodes only the one whose tag
 * is the ES descriptor tag. Serialize writes the full-box header followed by that descriptor, and
 * Size adds the descriptor's size to the header size.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal class ElementaryStreamDescriptorBox : FullBox {
        public ElementaryStreamDescriptorBox(ESDescriptor esDescriptor)
            : this(new FullBoxFields(0, 0), esDescriptor) { }

        private ElementaryStreamDescriptorBox(FullBoxFields fullBoxFields, ESDescriptor esDescriptor)
            : base(fullBoxFields) {
            Parameter.RequiresNotNull(esDescriptor, nameof(esDescriptor));
            ESDescriptor = esDescriptor;
        }

        public override BoxType Type => BoxType.ElementaryStreamDescriptorType;
        public override ulong Size => base.Size + ESDescriptor.Size;
        public ESDescriptor ESDescriptor { get; }

        public static ElementaryStreamDescriptorBox Deserialize(ByteArraySpan source) {
            var reader = new ByteSequenceReader(source);
            var fields = ReadVersionAndFlags(reader);

            var esDescriptor = DeserializeUntilEsDescriptor(reader);

            return new ElementaryStreamDescriptorBox(fields, esDescriptor);
        }

        public override void Serialize(ByteSequenceWriter target) {
            base.Serialize(target);
            ESDescriptor.Serialize(target);
        }

        private static ESDescriptor DeserializeUntilEsDescriptor(ByteSequenceReader reader) {
            ESDescriptor result = null;
            // The content of every descriptor is read, even when its tag is skipped, so the reader
            // stays aligned on the next descriptor header; if the ES tag appears more than once,
            // the last one wins.
            while (reader.RemainingBytes > 0) {
                var baseDescriptorFields = BaseDescriptorFields.Deserialize(reader);
                var data = reader.Read((uint)baseDescriptorFields.ContentSize);

                if (baseDescriptorFields.DescriptorTag == ElementaryStreamDescriptorTag.EsDescrTag) {
                    result = ESDescriptor.Deserialize(data);
                }
            }

            // A payload with no ES descriptor, including an empty one, throws here.
            if (result == null) {
                throw new MediaException($"Did not find required tag {ElementaryStreamDescriptorTag.EsDescrTag}");
            }

            return result;
        }
    }
}
