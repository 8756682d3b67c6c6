/*
 * Wraps an ES descriptor in a full box with version and flags. Deserialize reads version and
 * flags, then scans the remaining bytes as a sequence of descriptors, keeping the ES descriptor
 * and skipping the others by their declared content size. Serialize writes the full-box header
 * followed by the descriptor, and Size adds the descriptor's own size to the full-box header size.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

// Described in ISO/IEC 14496-1
internal class ElementaryStreamDescriptorBox : FullBox
{
    /// <summary>
    /// Boxes built through this constructor use version 0 and flags 0.
    /// </summary>
    public ElementaryStreamDescriptorBox(ESDescriptor esDescriptor)
        : this(new FullBoxFields(0, 0), esDescriptor) {}

    private ElementaryStreamDescriptorBox(FullBoxFields fullBoxFields, ESDescriptor esDescriptor)
        : base(fullBoxFields)
    {
        Parameter.RequiresNotNull(esDescriptor);
        ESDescriptor = esDescriptor;
    }

    public override BoxType Type => BoxType.ElementaryStreamDescriptorType;
    public override ulong Size => base.Size + ESDescriptor.Size;
    public ESDescriptor ESDescriptor { get; }

    public static ElementaryStreamDescriptorBox Deserialize(ByteArraySpan source)
    {
        var reader = new ByteSequenceReader(source);
        var fullBoxFields = ReadVersionAndFlags(reader);
        var esDescriptor = DeserializeUntilEsDescriptor(reader);
        return new ElementaryStreamDescriptorBox(fullBoxFields, esDescriptor);
    }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        ESDescriptor.Serialize(target);
    }

    /// <summary>
    /// Every descriptor's content is read even when unused, so the reader advances past it. If
    /// several ES descriptors appear, the last one wins, and if none appears an exception is
    /// raised.
    /// </summary>
    private static ESDescriptor DeserializeUntilEsDescriptor(ByteSequenceReader reader)
    {
        ESDescriptor? esDescriptor = null;
        while (reader.RemainingBytes > 0)
        {
            var fields = BaseDescriptorFields.Deserialize(reader);
            var descriptorSource = reader.Read(fields.ContentSize);
            if (fields.DescriptorTag == ElementaryStreamDescriptorTag.EsDescrTag)
                esDescriptor = ESDescriptor.Deserialize(descriptorSource);
        }
        return esDescriptor ?? throw new GeneralMediaException($"Did not find required tag {ElementaryStreamDescriptorTag.EsDescrTag}");
    }
}
