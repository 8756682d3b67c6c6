using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Fields for a base 
/// <see cref="BaseDescriptor"/>.
/// </summary>
internal class BaseDescriptorFields
{
    private const byte PadByte = 0x80;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseDescriptorFields"/> class.
    /// </summary>
    private BaseDescriptorFields(ElementaryStreamDescriptorTag descriptorTag, byte contentSize)
    {
        this.DescriptorTag = descriptorTag;
        this.ContentSize = contentSize;
    }

    /// <summary>
    /// Gets type of 
    /// <see cref="BaseDescriptor"/>.
    /// </summary>
    public ElementaryStreamDescriptorTag DescriptorTag { get; }

    /// <summary>
    /// Gets size of the base descriptor content, excluding all metadata fields.
    /// </summary>
    public byte ContentSize { get; }

    /// <summary>
    /// Deserializes a 
    /// <see cref="BaseDescriptorFields"/> object using it's byte sequence representation.
    /// </summary>
    /// <param name="reader">Source byte sequence reader.</param>
    /// <returns>A 
    /// <see cref="BaseDescriptorFields"/> object.</returns>
    public static BaseDescriptorFields Deserialize(ByteSequenceReader reader)
    {
        byte tag = reader.Read();
        byte contentSize = GetContentSize(reader);

        return new((ElementaryStreamDescriptorTag)tag, contentSize);
    }

    /// <summary>
    /// Leading 0x80 bytes are skipped as padding, and the first other byte is taken as the whole
    /// size. A multi-byte length such as 0x81 0x05 therefore reads as 0x81.
    /// </summary>
    private static byte GetContentSize(ByteSequenceReader reader)
    {
        do
        {
            var size = reader.Read();
            if (size != PadByte)
            {
                return size;
            }
        } while (reader.RemainingBytes > 0);

        // Reached when the reader runs out and every byte read was padding.
        throw new GeneralMediaException("Could not find any size in Elementary Stream Descriptor");
    }
}
