/*
 * Models the MP4 sample-to-chunk box, a full box holding a list of entries. Each entry has a first
 * chunk number, a samples-per-chunk count and a sample description index. Serialize writes the
 * entry count followed by each entry as three big-endian 32-bit values. Deserialize reads them
 * back in the same order, accepting only version 0 and flags 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Describes sample chunk mapping.
    /// </summary>
    internal class SampleToChunkBox : FullBox
    {
        /// <summary>
        /// Creates the box with version 0 and flags 0. The entry list may be null or omitted.
        /// </summary>
        public SampleToChunkBox(
            IReadOnlyList<SampleToChunkEntry> sampleToChunkEntries = default)
            : this(new FullBoxFields(0, 0), sampleToChunkEntries)
        {
        }

        private SampleToChunkBox(
            FullBoxFields fields,
            IReadOnlyList<SampleToChunkEntry> sampleToChunkEntries = default)
            : base(fields.Version, fields.Flags)
        {
            this.SampleToChunkEntries = sampleToChunkEntries;
        }

        /// <summary>
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size => 
            base.Size + 1*sizeof(uint) + // Number of sample-to-chunk entries
            (ulong)(this.SampleToChunkEntries?.Count ?? 0) * SampleToChunkEntry.Size;

        public override BoxType Type => BoxType.SampleTimeToChunkType;

        public IReadOnlyList<SampleToChunkEntry> SampleToChunkEntries { get; }


        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // A null list is treated as empty. It writes a count of 0, matching Size, which counts
            // zero entries for null.
            if (this.SampleToChunkEntries != null)
            {
                BigEndianSerializer.Serialize((uint)this.SampleToChunkEntries.Count, target);

                foreach (var sampleToChunk in this.SampleToChunkEntries)
                {
                    // Three 32-bit values per entry, in this order. SampleToChunkEntry.Size must
                    // match the bytes written here for Size to stay correct.
                    BigEndianSerializer.Serialize(sampleToChunk.FirstChunk, target);
                    BigEndianSerializer.Serialize(sampleToChunk.SamplesPerChunk, target);
                    BigEndianSerializer.Serialize(sampleToChunk.SampleDescriptionIndex, target);
                }
            }
            else
            {
                BigEndianSerializer.Serialize(0u, target);
            }
        }

        /// <summary>
        /// Deserializes <see cref="SampleToChunkBox"/> instance from the data provider
        /// </summary>
        /// <param name="dataSize">The size of the data comprising version and flags</param>
        internal static SampleToChunkBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            // Takes exactly dataSize bytes from the provider, so the stream stays positioned at
            // the next box regardless of how many bytes the parse below uses.
            var data = dataProvider(dataSize);
            var reader = new ByteSequenceReader(data.ToByteArraySpan());
            var fields = ReadVersionAndFlags(reader);
            
            // Only version 0 and flags 0 are accepted; anything else throws.
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            // The count stored in the data drives the loop. For example, a count of 2 reads six
            // 32-bit values, which is 24 bytes after the count.
            var entriesCount = reader.DeserializeUInt32();
            var entries = new List<SampleToChunkEntry>();
            for (var x = 0; x < entriesCount; x++)
            {
                var firstChunk = reader.DeserializeUInt32();
                var samplesPerChunk = reader.DeserializeUInt32();
                var sampleDescriptionIndex = reader.DeserializeUInt32();
                entries.Add(new SampleToChunkEntry(firstChunk, samplesPerChunk, sampleDescriptionIndex));
            }

            return new SampleToChunkBox(fields, entries);
        }
    }
}
