using System.Collections.Generic;
using System.Diagnostics;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// The synchronous sample table box (also known as the sync tableBox, sample tableBox sync sample, sync frame table) provides a complete list of sync samples frames in the media timeline.
    /// Sync samples, also known as sync frames, are video samples that mark positions that provide format information in the stream.
    /// </summary>
    /// <inheritdoc/>
    [DebuggerDisplay("EntryCount={SyncSampleNumbers.Count}")]
    internal class SyncSampleBox : FullBox
    {
        /// <summary>
        /// Sample numbers are written as given, with no sorting or duplicate check.
        /// </summary>
        public SyncSampleBox(IReadOnlyList<uint> syncSampleNumbers) : this(new FullBoxFields(0, 0), syncSampleNumbers)
        {
            Parameter.RequiresNotNull(syncSampleNumbers);
            SyncSampleNumbers = syncSampleNumbers;
        }

        private SyncSampleBox(FullBoxFields fields, IReadOnlyList<uint> syncSampleNumbers) : base(fields.Version, fields.Flags)
        {
            Parameter.RequiresNotNull(syncSampleNumbers);
            SyncSampleNumbers = syncSampleNumbers;
        }

        /// <summary>
        /// Payload is a 4-byte count plus 4 bytes per sample number, e.g. 5 key frames give base +
        /// 24; Count * 4 is computed in int before widening.
        /// </summary>
        public override ulong Size => base.Size + 4 /* number of sampels*/ + (ulong)(SyncSampleNumbers.Count * 4); /* 32 bit sample nr */

        public override BoxType Type => BoxType.SyncSampleType;

        public IReadOnlyList<uint> SyncSampleNumbers { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize((uint)SyncSampleNumbers.Count, target);
            foreach (var entry in SyncSampleNumbers)
            {
                BigEndianSerializer.Serialize(entry, target);
            }
        }

        /// <summary>
        /// Only version 0 with zero flags is accepted.
        /// </summary>
        public static SyncSampleBox? Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
        {
            var dataSpan = dataProvider(dataSize);
            var byteSequenceReader = new ByteSequenceReader(dataSpan.ToByteArraySpan());

            var fields = ReadVersionAndFlags(byteSequenceReader);
            fields.ThrowIfInvalidBoxFlags(0);
            fields.ThrowIfInvalidBoxVersion(0);

            var entryCount = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
            var syncSampleNumbers = new List<uint>();
            // The count is taken from the input as is; each entry is one big-endian 32-bit sample
            // number.
            for (int i = 0; i < entryCount; i++)
            {
                syncSampleNumbers.Add(BigEndianDeserializer.DeserializeUInt32(byteSequenceReader));
            }

            return new SyncSampleBox(fields, syncSampleNumbers);
        }
    }
}
