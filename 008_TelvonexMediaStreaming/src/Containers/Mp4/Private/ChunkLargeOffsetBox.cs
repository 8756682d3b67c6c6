/*
 * Holds a list of 64-bit chunk offsets and writes or reads them big-endian after the full-box
 * header. Serialize writes the header, then a 32-bit entry count, then 8 bytes per offset. Size is
 * therefore the FullBox size plus 4 plus 8 per entry, and three offsets add 4 + 24 = 28 bytes to
 * the header. Deserialize takes exactly dataSize bytes from the provider as the box body. It
 * requires version 0 and flags 0, then reads the count and that many offsets.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// A <see cref="ChunkOffsetBox"/> with 64-bit header offset values.
/// </summary>
internal class ChunkLargeOffsetBox : ChunkOffsetBox
{
    /// <summary>
    /// This shared empty array stands in for a null argument, so a box built without offsets writes
    /// a count of 0 and no entries.
    /// </summary>
    private static readonly ulong[] Uint64Array = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="ChunkLargeOffsetBox"/> class.
    /// </summary>
    /// <param name="chunkOffsets">List of chunk offset values.</param>
    public ChunkLargeOffsetBox(IReadOnlyList<ulong>? chunkOffsets = null)
        : this(new FullBoxFields(), chunkOffsets ?? Uint64Array)
    {
    }

    private ChunkLargeOffsetBox(FullBoxFields fields, IReadOnlyList<ulong> chunkOffsets)
        : base(fields)
    {
        // This check is reached with a non-null list from both the public constructor and
        // Deserialize.
        Parameter.RequiresNotNull(chunkOffsets);
        ChunkOffsets = chunkOffsets;
    }

    /// <inheritdoc/>
    public override ulong Size => base.Size + 4u + (ulong)(ChunkOffsets.Count * 8);

    /// <inheritdoc/>
    public override BoxType Type => BoxType.ChunkLargeOffsetType;

    /// <summary>
    /// Gets a list of chunk offset values.
    /// </summary>
    public IReadOnlyList<ulong> ChunkOffsets { get; }

    /// <inheritdoc/>
    public override IEnumerable<ulong> ChunkOffsetValues => ChunkOffsets;

    /// <inheritdoc/>
    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);

        // The count is written as 32 bits from the list's Count, matching the 4 bytes that Size
        // reserves for it.
        BigEndianSerializer.Serialize((uint)ChunkOffsets.Count, target);

        foreach (var offsetValue in ChunkOffsets)
        {
            BigEndianSerializer.Serialize(offsetValue, target);
        }
    }

    internal static ChunkLargeOffsetBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
    {
        // The provider is asked for the whole body at once, so the box header must already have
        // been consumed and dataSize must exclude it.
        DataSpan data = dataProvider(dataSize);
        var byteSequenceReader = new ByteSequenceReader(data.ToByteArraySpan());
        FullBoxFields fields = ReadVersionAndFlags(byteSequenceReader);

        fields.ThrowIfInvalidBoxFlags(0);
        fields.ThrowIfInvalidBoxVersion(0);

        // Each of the numberOfEntries entries consumes 8 bytes from the body. A count of 0 yields
        // an empty list.
        uint numberOfEntries = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
        var chunkOffsetList = new List<ulong>();

        for (int index = 0; index < numberOfEntries; index++)
        {
            chunkOffsetList.Add(BigEndianDeserializer.DeserializeUInt64(byteSequenceReader));
        }

        return new(fields, chunkOffsetList);
    }
}
