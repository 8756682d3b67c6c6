/*
 * Holds the run-length table of sample durations and converts it to and from its big-endian box
 * form: a 32-bit entry count followed by one (count, delta) pair per entry. Boxes built through
 * the public constructors are version 0, flags 0, and the parameterless constructor yields an
 * empty table.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// The time in time scale per frame.
    /// </summary>
    /// <inheritdoc/>
    [DebuggerDisplay("Entries={TimeToSampleEntries.Count}")]
    internal class TimeToSampleBox : FullBox
    {
        public TimeToSampleBox() : this(new List<TimeToSampleEntry>())
        {
        }

        public TimeToSampleBox(IReadOnlyList<TimeToSampleEntry> timeToSampleEntries) : this(new FullBoxFields(0, 0), timeToSampleEntries)
        {
        }

        private TimeToSampleBox(FullBoxFields fields, IReadOnlyList<TimeToSampleEntry> timeToSampleEntries) : base(fields.Version, fields.Flags)
        {
            Parameter.RequiresNotNull(timeToSampleEntries);
            TimeToSampleEntries = timeToSampleEntries;
        }

        /// <summary>
        /// Example: three entries add 4 + 3 × 8 = 28 bytes to the full-box header size; an empty
        /// table adds just the 4-byte count.
        /// </summary>
        public override ulong Size => base.Size + 4 + (ulong)TimeToSampleEntries.Count * TimeToSampleEntry.Size;

        public override BoxType Type => BoxType.TimeToSampleType;

        public IReadOnlyList<TimeToSampleEntry> TimeToSampleEntries { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize((uint)TimeToSampleEntries.Count, target);
            foreach (var entry in TimeToSampleEntries)
            {
                BigEndianSerializer.Serialize(entry.SampleCount, target);
                BigEndianSerializer.Serialize(entry.SampleDelta, target);
            }
        }

        public static TimeToSampleBox? Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            var dataSpan = dataProvider(dataSize);
            var byteSequenceReader = new ByteSequenceReader(dataSpan.ToByteArraySpan());

            // Only version 0 with zero flags is accepted; anything else throws before any entry is
            // read.
            var fields = ReadVersionAndFlags(byteSequenceReader);
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            var entryCount = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            var timeToSampleEntries = new List<TimeToSampleEntry>();

            for (int i = 0; i < entryCount; i++)
            {
                // C# evaluates arguments left to right, so the first value read becomes the sample
                // count and the second the delta, matching the order Serialize writes them.
                timeToSampleEntries.Add(new TimeToSampleEntry(
                    BigEndianDeserializer.DeserializeUInt32(byteSequenceReader),
                    BigEndianDeserializer.DeserializeUInt32(byteSequenceReader)));
            }

            return new TimeToSampleBox(fields, timeToSampleEntries);
        }
    }
}
