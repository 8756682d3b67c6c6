/*
 * Holds the 32-bit chunk offsets of an 'stco' box, mirroring the 64-bit variant but with 4-byte
 * entries. Deserialize takes dataSize bytes from the provider, requires version and flags of zero,
 * then reads a 32-bit count and that many 32-bit offsets. Serialize writes the FullBox fields, the
 * count and the offsets big-endian, and Size matches that layout.
 */
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// The <see cref="ChunkSmallOffsetBox"/> ('stco') is a 32 bit variant of box 'co64' <see cref="ChunkLargeOffsetBox"/>.
    /// </summary>
    /// <remarks>
    /// http://mp4ra.org/#/atoms : stco
    /// ISO/IEC 14496-12:2008(E) : 8.7.5 Chunk Large Offset Box
    /// </remarks>
    internal class ChunkSmallOffsetBox : ChunkOffsetBox
    {
        /// <summary>
        /// A null argument becomes an empty array, so the box then serializes as a zero count with
        /// no entries.
        /// </summary>
        public ChunkSmallOffsetBox(IReadOnlyList<uint> chunkOffsets = null)
            : this(new FullBoxFields(version: 0, flags: 0), chunkOffsets ?? new uint[] { })
        {
        }

        private ChunkSmallOffsetBox(FullBoxFields fields, IReadOnlyList<uint> chunkOffsets)
            : base(fields)
        {
            Parameter.RequiresNotNull(chunkOffsets, nameof(chunkOffsets));
            ChunkOffsets = chunkOffsets;
        }

        /// <summary>
        /// Each entry is 4 bytes, so 10 offsets add 40 bytes after the entry count.
        /// </summary>
        public override ulong Size => base.Size + SizeOfEntryCount + (ulong)(ChunkOffsets.Count * 4);

        public override BoxType Type => BoxType.ChunkOffsetType;

        public IReadOnlyList<uint> ChunkOffsets { get; }

        /// <summary>
        /// Each offset is widened to ulong, letting callers walk the offsets of both box kinds
        /// through the same ChunkOffsetBox member without knowing the entry width.
        /// </summary>
        public override IEnumerable<ulong> ChunkOffsetValues => ChunkOffsets.Select(x => (ulong)x);

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            uint chunkOffsetCount = (uint)ChunkOffsets.Count;
            BigEndianSerializer.Serialize(chunkOffsetCount, target);

            foreach (uint chunkOffset in ChunkOffsets)
            {
                BigEndianSerializer.Serialize(chunkOffset, target);
            }
        }

        internal static ChunkSmallOffsetBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            DataSpan data = dataProvider(dataSize);
            var reader = new ByteSequenceReader(data.ToByteArraySpan());

            var fields = FullBox.ReadVersionAndFlags(reader);
            // A non-zero flags or version value aborts parsing before any offsets are read.
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            uint chunkOffsetCount = BigEndianDeserializer.DeserializeUInt32(reader);

            var chunkOffsets = new List<uint>();

            for (var i = 0; i < chunkOffsetCount; i++)
            {
                chunkOffsets.Add(BigEndianDeserializer.DeserializeUInt32(reader));
            }

            return new ChunkSmallOffsetBox(fields, chunkOffsets);
        }
    }
}
