/*
 * Holds a list of 32-bit chunk offsets and writes or reads them big-endian after the full-box
 * header. Serialize writes the header, then a 32-bit entry count, then 4 bytes per offset. Size is
 * therefore the FullBox size plus 4 plus 4 per entry, and three offsets add 4 + 12 = 16 bytes.
 * ChunkOffsetValues widens each offset to ulong, so callers can treat this box and the 64-bit
 * variant alike. Deserialize takes exactly dataSize bytes as the body, requires version 0 and
 * flags 0, then reads the count and the offsets.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// A <see cref="ChunkOffsetBox"/> with 32-bit header offset values.
/// </summary>
internal class ChunkSmallOffsetBox : ChunkOffsetBox
{
    /// <summary>
    /// This shared empty array stands in for a null argument, so a box built without offsets writes
    /// a count of 0.
    /// </summary>
    private static readonly uint[] Uint32Array = [];

    /// <summary>
    /// Initializes a new instance of the <see cref="ChunkSmallOffsetBox"/> class.
    /// </summary>
    /// <param name="chunkOffsets">List of chunk offset values.</param>
    public ChunkSmallOffsetBox(IReadOnlyList<uint>? chunkOffsets = null)
        : this(new FullBoxFields(), chunkOffsets ?? Uint32Array)
    {
    }

    private ChunkSmallOffsetBox(FullBoxFields fields, IReadOnlyList<uint> chunkOffsets)
        : base(fields)
    {
        // This check is reached with a non-null list from both the public constructor and
        // Deserialize.
        Parameter.RequiresNotNull(chunkOffsets);
        ChunkOffsets = chunkOffsets;
    }

    /// <inheritdoc/>
    public override ulong Size => base.Size + 4u + (ulong)(ChunkOffsets.Count * 4);

    /// <inheritdoc/>
    public override BoxType Type => BoxType.ChunkOffsetType;

    /// <summary>
    /// Gets a list of chunk offset values.
    /// </summary>
    public IReadOnlyList<uint> ChunkOffsets { get; }

    /// <inheritdoc/>
    public override IEnumerable<ulong> ChunkOffsetValues => ChunkOffsets.Select(x => (ulong)x);

    /// <inheritdoc/>
    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);

        // The entry count precedes the offsets and occupies the 4 bytes that Size adds.
        BigEndianSerializer.Serialize((uint)ChunkOffsets.Count, target);

        foreach (var offsetValue in ChunkOffsets)
        {
            BigEndianSerializer.Serialize(offsetValue, target);
        }
    }

    internal static ChunkSmallOffsetBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
    {
        // The provider is asked for the whole body at once, so the caller must have consumed the
        // box header and passed the remaining length.
        DataSpan data = dataProvider(dataSize);
        var byteSequenceReader = new ByteSequenceReader(data.ToByteArraySpan());
        FullBoxFields fields = ReadVersionAndFlags(byteSequenceReader);

        fields.ThrowIfInvalidBoxFlags(0);
        fields.ThrowIfInvalidBoxVersion(0);

        // Each entry consumes 4 bytes. A count of 0 gives an empty list.
        uint numberOfEntries = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
        var chunkOffsetList = new List<uint>();

        for (int index = 0; index < numberOfEntries; index++)
        {
            chunkOffsetList.Add(BigEndianDeserializer.DeserializeUInt32(byteSequenceReader));
        }

        return new(fields, chunkOffsetList);
    }
}
