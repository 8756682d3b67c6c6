/*
 * Models the MP4 time-to-sample box, a full box holding a list of sample count and sample delta
 * pairs. Size is the full-box header plus a 4-byte entry count plus each entry. Serialize writes
 * the count and then each pair as big-endian 32-bit values. Deserialize reads the same layout,
 * accepting only version 0 and flags 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Provides mapping between media sample and time.
    /// </summary>
    internal class TimeToSampleBox : FullBox
    {
        /// <summary>
        /// Starts with an empty list. Such a box has a Size of the header plus 4 and serializes
        /// just a zero count.
        /// </summary>
        public TimeToSampleBox()
            :this(new List<TimeToSampleEntry>())
        {
        }

        public TimeToSampleBox(IReadOnlyList<TimeToSampleEntry> timeToSampleEntries)
            :this(new FullBoxFields(0, 0), timeToSampleEntries)
        {
        }

        private TimeToSampleBox(FullBoxFields fields, IReadOnlyList<TimeToSampleEntry> timeToSampleEntries)
            : base(fields.Version, fields.Flags)
        {
            // Unlike SampleToChunkBox, a null entry list is rejected here. Size and Serialize read
            // Count without a null check.
            Core.Contracts.Parameter.RequiresNotNull(timeToSampleEntries);
            this.TimeToSampleEntries = timeToSampleEntries;
        }

        /// <summary>
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size => base.Size + 1*sizeof(uint) +
                                      (ulong)(this.TimeToSampleEntries.Count) * TimeToSampleEntry.Size;

        public override BoxType Type => BoxType.TimeToSampleType;

        public IReadOnlyList<TimeToSampleEntry> TimeToSampleEntries { get; }

        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            // The entry count is written as a 32-bit value ahead of the pairs.
            var entriesCount = (uint)this.TimeToSampleEntries.Count;
            BigEndianSerializer.Serialize(entriesCount, target);

            foreach (var entry in this.TimeToSampleEntries)
            {
                BigEndianSerializer.Serialize(entry.SampleCount, target);
                BigEndianSerializer.Serialize(entry.SampleDelta, target);
            }
        }

        /// <summary>
        /// Deserializes <see cref="TimeToSampleBox"/> instance from the data provider
        /// </summary>
        /// <param name="dataSize">The size of the data comprising version and flags</param>
        public static TimeToSampleBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            // Consumes exactly dataSize bytes from the provider before parsing them from the
            // resulting span.
            var data = dataProvider(dataSize);
            var reader = new ByteSequenceReader(data.ToByteArraySpan());
            var fields = ReadVersionAndFlags(reader);

            // Version and flags other than 0 throw.
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);
            
            var entriesCount = reader.DeserializeUInt32();
            var entries = new List<TimeToSampleEntry>();
            for (var x = 0; x < entriesCount; x++)
            {
                // C# evaluates arguments left to right, so the first value read becomes the first
                // constructor argument. Serialize writes SampleCount before SampleDelta, so the
                // two orders must stay matched.
                entries.Add(new TimeToSampleEntry(reader.DeserializeUInt32(), reader.DeserializeUInt32()));
            }

            return new TimeToSampleBox(fields, entries);
        }
    }
}
