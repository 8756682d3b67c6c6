/*
 * Holds the 64-bit chunk offsets of a 'co64' box and converts them to and from their big-endian
 * byte form. Deserialize pulls exactly dataSize bytes from the provider, requires version and
 * flags to both be zero, then reads a 32-bit count followed by that many 64-bit offsets. Serialize
 * writes the same layout after the base FullBox fields, and Size predicts its length.
 */
using System.Collections.Generic;

using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// The <see cref="ChunkLargeOffsetBox"/> ('co64') is a variation on <see cref="ChunkSmallOffsetBox"/> that allows 64 bit chunk data offsets.
    /// </summary>
    /// <remarks>
    /// http://mp4ra.org/#/atoms : co64
    /// ISO/IEC 14496-12:2008(E) : 8.7.5 Chunk Large Offset Box
    /// </remarks>
    internal class ChunkLargeOffsetBox : ChunkOffsetBox
    {
        /// <summary>
        /// A null argument becomes an empty array, so a box built with no offsets serializes as a
        /// zero count and no entries.
        /// </summary>
        public ChunkLargeOffsetBox(IReadOnlyList<ulong> chunkOffsets = null)
            : this(new FullBoxFields(version: 0, flags: 0), chunkOffsets ?? new ulong[] { })
        {
        }

        private ChunkLargeOffsetBox(FullBoxFields fields, IReadOnlyList<ulong> chunkOffsets)
            : base(fields)
        {
            Parameter.RequiresNotNull(chunkOffsets, nameof(chunkOffsets));
            ChunkOffsets = chunkOffsets;
        }

        /// <summary>
        /// Each offset takes 8 bytes after the entry count, so three offsets add 24 bytes.
        /// </summary>
        public override ulong Size => base.Size + SizeOfEntryCount + (ulong)(ChunkOffsets.Count * 8);

        public override BoxType Type => BoxType.ChunkLargeOffsetType;

        public IReadOnlyList<ulong> ChunkOffsets { get; }

        /// <summary>
        /// Exposed as ulong values so callers can read offsets the same way as from the 32-bit
        /// variant.
        /// </summary>
        public override IEnumerable<ulong> ChunkOffsetValues => ChunkOffsets;

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            uint chunkOffsetCount = (uint)ChunkOffsets.Count;
            BigEndianSerializer.Serialize(chunkOffsetCount, target);

            foreach (ulong chunkOffset in ChunkOffsets)
            {
                BigEndianSerializer.Serialize(chunkOffset, target);
            }
        }

        internal static ChunkLargeOffsetBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            DataSpan data = dataProvider(dataSize);
            var reader = new ByteSequenceReader(data.ToByteArraySpan());

            var fields = FullBox.ReadVersionAndFlags(reader);
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            uint chunkOffsetCount = BigEndianDeserializer.DeserializeUInt32(reader);

            var chunkOffsets = new List<ulong>();

            for (var i = 0; i < chunkOffsetCount; i++)
            {
                chunkOffsets.Add(BigEndianDeserializer.DeserializeUInt64(reader));
            }

            return new ChunkLargeOffsetBox(fields, chunkOffsets);
        }
    }
}
