using System.Collections.Generic;
using System.Diagnostics;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Maps how the media samples in a media stream are organized into chunks. 
    /// </summary>
    /// <remarks>
    /// The requirements for chunking are as follows -
    /// <ul>
    /// <li>Sample description is 1 for all video samples.</li>
    /// <li>Sample description is 1 for all audio samples.</li>
    /// <li>Video samples must preceed audio samples within a chunk.</li>
    /// <li>Metadata (for example, text) samples are not supported.</li>
    /// <li>First video sample in chunk must be IFrame.</li>
    /// </ul>
    /// </remarks>
    [DebuggerDisplay("Entries={SampleToChunkEntries.Count}")]
    internal class SampleToChunkBox : FullBox
    {
        public SampleToChunkBox(IReadOnlyList<SampleToChunkEntry>? sampleToChunkEntries = null) : this(new FullBoxFields(0, 0), sampleToChunkEntries)
        {
        }

        private SampleToChunkBox(FullBoxFields fields, IReadOnlyList<SampleToChunkEntry>? sampleToChunkEntries = null) : base(fields.Version, fields.Flags)
        {
            SampleToChunkEntries = sampleToChunkEntries;
        }

        /// <summary>
        /// Payload after the version and flags is a 4-byte entry count plus 12 bytes per entry; a
        /// null list still costs the 4-byte count, e.g. 3 entries give base + 4 + 36.
        /// </summary>
        public override ulong Size => base.Size + 4 + (ulong)(SampleToChunkEntries?.Count ?? 0) * SampleToChunkEntry.Size;

        public override BoxType Type => BoxType.SampleTimeToChunkType;

        public IReadOnlyList<SampleToChunkEntry>? SampleToChunkEntries { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // A null entry list is written as a zero count so the output size always matches Size.
            if (SampleToChunkEntries != null)
            {
                BigEndianSerializer.Serialize((uint)SampleToChunkEntries.Count, target);
                foreach (var entry in SampleToChunkEntries)
                {
                    BigEndianSerializer.Serialize(entry.FirstChunk, target);
                    BigEndianSerializer.Serialize(entry.SamplesPerChunk, target);
                    BigEndianSerializer.Serialize(entry.SampleDescriptionIndex, target);
                }
            }
            else
            {
                BigEndianSerializer.Serialize(0u, target);
            }
        }

        /// <summary>
        /// Reads exactly dataSize bytes from the provider so the caller's stream position stays
        /// aligned with the next box.
        /// </summary>
        internal static SampleToChunkBox? Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            var dataSpan = dataProvider(dataSize);
            var byteSequenceReader = new ByteSequenceReader(dataSpan.ToByteArraySpan());

            var fields = ReadVersionAndFlags(byteSequenceReader);
            // Only version 0 with zero flags is accepted; anything else throws instead of being
            // parsed.
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            var entryCount = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            var sampleToChunkEntries = new List<SampleToChunkEntry>();
            // The entry count comes from the input unchecked, so a count larger than the data runs
            // the reader past the end of the span.
            for (int i = 0; i < entryCount; i++)
            {
                var firstChunk = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
                var samplesPerChunk = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
                var sampleDescriptionIndex = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
                sampleToChunkEntries.Add(new SampleToChunkEntry(firstChunk, samplesPerChunk, sampleDescriptionIndex));
            }

            return new SampleToChunkBox(fields, sampleToChunkEntries);
        }
    }
}
