/*
 * Adds the version and 24-bit flags header that full boxes carry after the base box header,
 * leaving the packing to FullBoxFields. Size adds four bytes to the base size, and Serialize
 * writes the base header before those four bytes.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal abstract class FullBox : BaseBox
{
    private readonly FullBoxFields fullBoxFields;

    protected FullBox(byte version, uint flags)
        : this(new FullBoxFields(version, flags))
    {
    }

    protected FullBox(FullBoxFields fullBoxFields)
    {
        this.fullBoxFields = fullBoxFields;
    }

    public override ulong Size => base.Size + sizeof(byte) + 3; // version + flags
    public byte Version => fullBoxFields.Version;
    public uint Flags => fullBoxFields.Flags;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        fullBoxFields.Serialize(target);
    }

    protected static FullBoxFields ReadVersionAndFlags(ByteSequenceReader byteSequenceReader)
    {
        return FullBoxFields.Deserialize(byteSequenceReader);
    }
}
