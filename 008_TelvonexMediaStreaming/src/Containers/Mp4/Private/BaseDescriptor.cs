using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Base class from which all mp4 descriptor types inherits.
/// </summary>
internal abstract class BaseDescriptor
{
    public abstract ElementaryStreamDescriptorTag Tag { get; }
    public abstract byte ContentSize { get; }
    /// <summary>
    /// Size counts one tag byte and one length byte, so a ContentSize above 253 overflows the byte;
    /// for example, a content of 10 bytes gives a Size of 12.
    /// </summary>
    public byte Size => (byte)(2 + ContentSize); // 1b - Tag, 1b - Size field size

    public virtual void Serialize(ByteSequenceWriter target)
    {
        // Length is written as a single byte, with no 0x80 continuation bytes.
        target.Write((byte)Tag);
        target.Write(ContentSize);
    }
}
