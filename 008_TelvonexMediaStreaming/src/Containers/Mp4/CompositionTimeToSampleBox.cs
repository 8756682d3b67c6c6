/*
 * Holds and reads the composition-offset table of an MP4 sample table as run-length entries, each
 * giving a sample count and the offset shared by those samples. Deserialize reads version and
 * flags, requires both to be zero, then reads a 32-bit entry count followed by that many pairs;
 * the box it builds keeps the parsed header. Writing works only for an empty table: Size reserves
 * four bytes beyond the full-box header for the entry count, and Serialize writes that count as
 * zero.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal class CompositionOffsetEntry {
        public CompositionOffsetEntry(uint sampleCount, uint sampleOffset) {
            SampleCount = sampleCount;
            SampleOffset = sampleOffset;
        }

        public uint SampleCount { get; set; }
        public uint SampleOffset { get; }
    }

    internal class CompositionTimeToSampleBox : FullBox {
        public CompositionTimeToSampleBox(IReadOnlyList<CompositionOffsetEntry> compositionOffsetEntries)
            : this(new FullBoxFields(0, 0), compositionOffsetEntries) {
        }

        private CompositionTimeToSampleBox(FullBoxFields fields, IReadOnlyList<CompositionOffsetEntry> compositionOffsetEntries)
            : base(fields.Version, fields.Flags) {
            Parameter.RequiresNotNull(compositionOffsetEntries, nameof(compositionOffsetEntries));
            CompositionOffsetEntries = compositionOffsetEntries;
        }

        public override ulong Size => base.Size + 4;
        public override BoxType Type => BoxType.CompositionTimeToSampleType;
        public IReadOnlyList<CompositionOffsetEntry> CompositionOffsetEntries { get; }

        public override void Serialize(ByteSequenceWriter target) {
            base.Serialize(target);

            // A non-empty table throws before any entry is written, which keeps the output
            // consistent with Size, since Size counts only the four-byte count.
            if (CompositionOffsetEntries.Count > 0) {
                throw new MediaException(
                    "Serialization of composition offsets is currently not supported by this implementation.");
            }
            BigEndianSerializer.Serialize((uint)0, target);
        }

        internal static CompositionTimeToSampleBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider) {
            var sourceData = dataProvider(dataSize);
            var reader = new ByteSequenceReader(sourceData.ToByteArraySpan());
            var header = ReadVersionAndFlags(reader);

            header.ThrowIfInvalidBoxFlags(0);
            header.ThrowIfInvalidBoxVersion(0);

            var entryCount = BigEndianDeserializer.DeserializeUInt32(reader);
            var result = new List<CompositionOffsetEntry>();
            for (var i = 0; i < entryCount; i++) {
                // C# evaluates arguments left to right, so the first 32-bit value read becomes the
                // count and the second becomes the offset.
                result.Add(new CompositionOffsetEntry(BigEndianDeserializer.DeserializeUInt32(reader), BigEndianDeserializer.DeserializeUInt32(reader)));
            }

            return new CompositionTimeToSampleBox(header, result);
        }
    }
}
