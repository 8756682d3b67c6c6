using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Lists the key frames within the media file (if this table is not present, all frames are key frames). 
    /// This table can also be used to ensure frame accurate seek.
    /// </summary>
    internal class SyncSampleBox : FullBox
    {
        /// <summary>
        /// The null check inside the private constructor runs first. The check and the assignment
        /// here repeat it.
        /// </summary>
        public SyncSampleBox(IReadOnlyList<UInt32> syncSampleNumbers)
            : this(new FullBoxFields(0, 0), syncSampleNumbers)
        {
            Core.Contracts.Parameter.RequiresNotNull(syncSampleNumbers);
            this.SyncSampleNumbers = syncSampleNumbers;
        }

        private SyncSampleBox(FullBoxFields fields, IReadOnlyList<UInt32> syncSampleNumbers)
            : base(fields.Version, fields.Flags)
        {
            Core.Contracts.Parameter.RequiresNotNull(syncSampleNumbers);
            this.SyncSampleNumbers = syncSampleNumbers;
        }

        /// <summary>
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size =>
            base.Size +
            1 * sizeof(uint) + // Sync sample table size
            (ulong) ((uint) this.SyncSampleNumbers.Count * sizeof(uint)); // Entries

        public override BoxType Type => BoxType.SyncSampleType;

        /// <summary>
        /// The array of sample numbers.
        /// </summary>
        public IReadOnlyList<uint> SyncSampleNumbers { get; }

        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            var entriesCount = (uint) this.SyncSampleNumbers.Count;
            BigEndianSerializer.Serialize(entriesCount, target);

            foreach (var sampleNumber in this.SyncSampleNumbers)
            {
                BigEndianSerializer.Serialize(sampleNumber, target);
            }
        }

        /// <summary>
        /// Deserializes <see cref="SyncSampleBox"/> instance from the data provider
        /// </summary>
        /// <param name="dataSize">The size of the data comprising version and flags</param>
        public static SyncSampleBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            var data = dataProvider(dataSize);
            var reader = new ByteSequenceReader(data.ToByteArraySpan());
            var fields = ReadVersionAndFlags(reader);

            // Only version 0 with zero flags is accepted.
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            // Entries are kept in file order. They are not sorted or checked for duplicates.
            var entriesCount = reader.DeserializeUInt32();
            var entries = new List<uint>();
            for (var x = 0; x < entriesCount; x++)
            {
                entries.Add(reader.DeserializeUInt32());
            }

            return new SyncSampleBox(fields, entries);
        }
    }
}
