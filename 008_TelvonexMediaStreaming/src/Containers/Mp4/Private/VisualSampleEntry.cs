/*
 * Adds to a sample entry a 70-byte block of visual fields in which only width and height vary.
 * Every other field in the block is written with fixed values and skipped on read.
 * VisualSampleEntry holds the block and an optional pixel aspect ratio box, and writes the block
 * right after the base sample entry fields.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal abstract class VisualSampleEntry :
    SampleEntry
{
    private readonly VisualSampleEntryFields fields;

    protected VisualSampleEntry(
        SampleEntryFields sampleEntryFields,
        VisualSampleEntryFields fields,
        PixelAspectRatioBox? pixelAspectRatioBox
    )
        : base(sampleEntryFields)
    {
        Parameter.RequiresNotNull(fields);
        this.fields = fields;
        PixelAspectRatioBox = pixelAspectRatioBox;
    }

    public override ulong Size => base.Size + VisualSampleEntryFields.Size;

    public ushort Width => fields.Width;

    public ushort Height => fields.Height;

    public PixelAspectRatioBox? PixelAspectRatioBox { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        fields.Serialize(target);
    }
}

internal class VisualSampleEntryFields
{
    public VisualSampleEntryFields(ushort width, ushort height)
    {
        Width = width;
        Height = height;
    }

    /// <summary>
    /// There are 2 + 2 + 12 bytes before width and height and 50 bytes after them, 70 in all;
    /// Deserialize skips the same 16 and 50 bytes.
    /// </summary>
    public static uint Size => 2 + 2 + 12 + 2 + 2 + 4 + 4 + 4 + 2 + 32 + 2 + 2;

    public ushort Width { get; }

    public ushort Height { get; }

    public void Serialize(ByteSequenceWriter target)
    {
        BigEndianSerializer.Serialize((ushort)0, target);
        BigEndianSerializer.Serialize((ushort)0, target);
        for (var i = 0; i < 3; ++i)
        {
            BigEndianSerializer.Serialize(0u, target);
        }

        BigEndianSerializer.Serialize(Width, target);
        BigEndianSerializer.Serialize(Height, target);
        BigEndianSerializer.Serialize(0x00480000, target);
        BigEndianSerializer.Serialize(0x00480000, target);
        BigEndianSerializer.Serialize(0u, target);
        BigEndianSerializer.Serialize((ushort)1, target);
        // The 32-byte field is written as all zeros after checking there is room for it.
        target.ThrowIfNotEnoughBytesAvailable(32);
        target.Write(new byte[32]);
        BigEndianSerializer.Serialize((ushort)0x0018, target);
        BigEndianSerializer.Serialize((short)-1, target);
    }

    public static VisualSampleEntryFields Deserialize(ByteSequenceReader byteSequenceReader)
    {
        // These 16 bytes are the two 16-bit fields and three 32-bit fields that come before width.
        byteSequenceReader.Read(sizeof(ulong) * 2);
        var width = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);
        var height = BigEndianDeserializer.DeserializeUInt16(byteSequenceReader);

        // The 50 bytes from the first resolution field through the final 16-bit field are skipped,
        // so only width and height are kept.
        byteSequenceReader.Read(50);
        return new VisualSampleEntryFields(width, height);
    }
}
