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
    /// Each byte contributes its low 7 bits to the size, and a set 0x80 bit means another byte
    /// follows. A multi-byte length such as 0x81 0x05 therefore reads as 133.
    /// </summary>
    private static byte GetContentSize(ByteSequenceReader reader)
    {
        int contentSize = 0;
        do
        {
            var size = reader.Read();
            contentSize = (contentSize << 7) | (size & 0x7F);
            if ((size & PadByte) == 0)
            {
                if (contentSize > byte.MaxValue)
                {
                    throw new GeneralMediaException("Elementary Stream Descriptor size exceeds supported range");
                }

                return (byte)contentSize;
            }
        } while (reader.RemainingBytes > 0);

        // Reached when the reader runs out before the last byte of the size.
        throw new GeneralMediaException("Could not find any size in Elementary Stream Descriptor");
    }
}
