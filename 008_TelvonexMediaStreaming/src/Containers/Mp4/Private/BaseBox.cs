/*
 * Abstract base for mp4 boxes. Size defaults to the bare header of BaseBoxFields.DefaultFieldsSize
 * bytes, and subclasses add their content to it. The buffer overload of Serialize allocates
 * exactly Size bytes and fills it through the writer overload. Subclasses override the writer
 * overload to write this header first and then their own content.
 */
using Telvonex.Core.Extensions;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Base class from which all mp4 box types inherits.
/// </summary>
internal abstract class BaseBox
{
    public abstract BoxType Type { get; }
    /// <summary>
    /// A box with no content reports only the 4-byte size field plus the 4-byte type field, 8 bytes
    /// in all.
    /// </summary>
    public virtual ulong Size => BaseBoxFields.DefaultFieldsSize;

    public virtual DataSpan Serialize()
    {
        byte[] buffer = new byte[Size];
        Serialize(new ByteSequenceWriter(buffer));

        return buffer;
    }

    public virtual void Serialize(ByteSequenceWriter target)
    {
        // Size is read here through the virtual property, so the header carries the subclass
        // total, content included, and not just the header length.
        var fields = new BaseBoxFields(Size, Type);
        fields.Serialize(target);
    }

    protected static void ThrowIfMissingBox(BaseBox? box, BoxType boxType)
    {
        if (box == null)
        {
            throw new GeneralMediaException($"Missing mandatory box: {boxType}");
        }
    }

    protected static void ThrowIfEntryCountIsLessThanOne(uint entryCount, BoxType boxType)
    {
        entryCount.ThrowIf(count => count < 1u, new GeneralMediaException($"{boxType} requires at least one entry"));
    }
}
