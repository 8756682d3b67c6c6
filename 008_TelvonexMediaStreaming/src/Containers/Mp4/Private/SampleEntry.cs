/*
 * Base for sample entry boxes: after the box header it writes the six reserved bytes and the data
 * reference index held in SampleEntryFields.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal abstract class SampleEntry : BaseBox
{
    private readonly SampleEntryFields fields;

    protected SampleEntry(SampleEntryFields fields)
    {
        Parameter.RequiresNotNull(fields, nameof(fields));
        this.fields = fields;
    }

    public ushort DataReferenceIndex => fields.DataReferenceIndex;
    /// <summary>
    /// Six reserved bytes plus the 2-byte index: the same 8 bytes as SampleEntryFields.Size.
    /// </summary>
    public override ulong Size => base.Size + 6 + sizeof(ushort);

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        fields.Serialize(target);
    }
}
