using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Fields for a base <see cref="BaseBox"/>.
/// </summary>
internal class BaseBoxFields
{
    private const uint BoxSizeFieldSize = 4u;
    private const uint LargeSizeFieldSize = 0x08u;
    private const uint BoxTypeFieldSize = 0x04u;

    private const uint LargeSizeId = 0x01u;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseBoxFields"/> class.
    /// </summary>
    /// <param name="boxSize">Size of the entire box, including all fields.</param>
    /// <param name="type">Type of the box.</param>
    public BaseBoxFields(ulong boxSize, BoxType type)
    {
        this.BoxSize = boxSize;
        this.Type = type;
        // A box larger than uint.MaxValue needs the 64-bit largesize field, making the header 16
        // bytes instead of 8.
        this.FieldsSize = boxSize > uint.MaxValue ? LargeFieldsSize : DefaultFieldsSize;
    }

    /// <summary>
    /// Gets the number of bytes occupied by the default BaseBoxFields
    /// </summary>
    public static uint DefaultFieldsSize => BoxSizeFieldSize + BoxTypeFieldSize;

    /// <summary>
    /// Gets the number of bytes occupied by an extended BaseBoxFields
    /// </summary>
    public static uint LargeFieldsSize => DefaultFieldsSize + LargeSizeFieldSize;

    /// <summary>
    /// Gets the number of bytes occupied by the instantiated <see cref="BaseBoxFields"/>
    /// </summary>
    public uint FieldsSize { get; }

    /// <summary>
    /// Gets size of the entire box, including all fields.
    /// </summary>
    public ulong BoxSize { get; }

    /// <summary>
    /// Gets the type of the box.
    /// </summary>
    public BoxType Type { get; }

    /// <summary>
    /// Serializes this <see cref="BaseBoxFields"/> into it's byte sequence representation.
    /// </summary>
    /// <returns>Byte sequence representation of this instance.</returns>
    public DataSpan Serialize()
    {
        byte[] buffer = new byte[FieldsSize];
        Serialize(new ByteSequenceWriter(buffer));

        return buffer;
    }

    /// <summary>
    /// Serializes this <see cref="BaseBoxFields"/> into it's byte sequence representation.
    /// </summary>
    /// <param name="target">Target buffer.</param>
    public void Serialize(ByteSequenceWriter target)
    {
        Parameter.RequiresNotNull(target);

        // Large form order is size marker 1, then type, then the 64-bit size; the small form
        // writes the 32-bit size and the type.
        if (this.BoxSize > uint.MaxValue)
        {
            BigEndianSerializer.Serialize(LargeSizeId, target);
            BigEndianSerializer.Serialize((uint)Type, target);
            BigEndianSerializer.Serialize(BoxSize, target);
        }
        else
        {
            BigEndianSerializer.Serialize((uint)BoxSize, target);
            BigEndianSerializer.Serialize((uint)Type, target);
        }
    }

    /// <summary>
    /// Deserializes a <see cref="BaseBoxFields"/> object using it's byte sequence representation.
    /// </summary>
    /// <param name="dataProvider">Source byte sequence.</param>
    /// <returns>A <see cref="BaseBoxFields"/> object.</returns>
    public static BaseBoxFields Deserialize(ProvideDataSpan dataProvider)
    {
        // Only the 8 default header bytes are requested up front; the extra 8-byte large size is
        // fetched later and only when the marker asks for it.
        var byteSequenceReader = new ByteSequenceReader(dataProvider(DefaultFieldsSize).ToByteArraySpan());

        return DeserializeInternal(() =>
        {
            // Once the first 8 bytes are used up, any further read pulls a fresh 8-byte chunk,
            // which is exactly the 64-bit large size.
            return byteSequenceReader.RemainingBytes > 0u
                ? byteSequenceReader
                : new ByteSequenceReader(dataProvider(DefaultFieldsSize).ToByteArraySpan());
        });
    }

    /// <summary>
    /// Deserializes a <see cref="BaseBoxFields"/> object using it's byte sequence representation.
    /// </summary>
    /// <param name="byteSequenceReader">Source byte sequence reader.</param>
    /// <returns>A <see cref="BaseBoxFields"/> object.</returns>
    public static BaseBoxFields Deserialize(ByteSequenceReader byteSequenceReader)
    {
        return DeserializeInternal(() => byteSequenceReader);
    }

    private static BaseBoxFields DeserializeInternal(Func<ByteSequenceReader> byteSequenceReaderProvider)
    {
        // Size is read before type, the order they appear on the wire; swapping these calls would
        // mix the two fields up.
        var boxSize = BigEndianDeserializer.DeserializeUInt32(byteSequenceReaderProvider());
        var type = (BoxType)BigEndianDeserializer.DeserializeUInt32(byteSequenceReaderProvider());

        // A size of 0 is rejected rather than handled, so such boxes always fail to parse.
        if (boxSize == 0)
        {
            throw new GeneralMediaException("Box size 0 is currently not supported by this implementation.");
        }

        // A size of 1 marks a large box, whose real size follows as a 64-bit value after the type.
        return IsLargeSize(boxSize)
            ? new BaseBoxFields(BigEndianDeserializer.DeserializeUInt64(byteSequenceReaderProvider()), type)
            : new BaseBoxFields(boxSize, type);
    }

    private static bool IsLargeSize(uint size) => size == LargeSizeId;
}
