/*
 * Builds, serializes and parses an MP4 sample description box. The box holds a full box header
 * with version 0 and flags 0, a big-endian 32-bit entry count, and then each sample entry box in
 * order. Parsing reads each entry's box header, cuts out that entry's payload, and picks the
 * sample entry type from the box type. Size adds the count field and the sizes of all entries to
 * the full box header.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;
    using System.Linq;

    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    /// <summary>
    /// sample description box.
    /// </summary>
    internal class SampleDescriptionBox : FullBox
    {
        /// <summary>
        /// The public constructor always uses version 0 and flags 0, the only values that
        /// Deserialize accepts.
        /// </summary>
        public SampleDescriptionBox(IReadOnlyList<SampleEntry> sampleEntries)
            : this(new FullBoxFields(0, 0u), sampleEntries)
        {
        }

        private SampleDescriptionBox(FullBoxFields fields, IReadOnlyList<SampleEntry> sampleEntries)
            : base(fields.Version, fields.Flags)
        {
            Parameter.RequiresNotNull(sampleEntries);

            this.SampleEntries = sampleEntries;
        }

        /// <inheritdoc/>
        public override ulong Size => base.Size + sizeof(uint) + this.SampleEntries.Aggregate(0ul, (a, b) => a + b.Size);

        /// <inheritdoc/>
        public override BoxType Type => BoxType.SampleDescriptionType;

        /// <summary>
        /// Gets the SampleEntries.
        /// </summary>
        public IReadOnlyList<SampleEntry> SampleEntries { get; }

        /// <inheritdoc />
        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);

            BigEndianSerializer.Serialize((uint)this.SampleEntries.Count, target);

            foreach (var sampleEntry in this.SampleEntries)
            {
                sampleEntry.Serialize(target);
            }
        }

        /// <summary>
        /// The source begins at the version and flags field, so this box's own size and type have
        /// already been read.
        /// </summary>
        public static SampleDescriptionBox Deserialize(ByteArraySpan source)
        {
            var reader = new ByteSequenceReader(source);

            var fields = FullBox.ReadVersionAndFlags(reader);
            fields.ThrowIfInvalidBoxFlags(0u);
            fields.ThrowIfInvalidBoxVersion(0);

            var sampleEntries = DeserializeSampleEntries(reader);

            return new SampleDescriptionBox(fields, sampleEntries);
        }

        private static IReadOnlyList<SampleEntry> DeserializeSampleEntries(ByteSequenceReader reader)
        {
            var entryCount = BigEndianDeserializer.DeserializeUInt32(reader);

            // A count below one is rejected before any entry is read.
            BaseBox.ThrowIfEntryCountIsLessThanOne(entryCount, BoxType.SampleDescriptionType);

            var list = new List<SampleEntry>();

            for (var i = 0; i < entryCount; i++)
            {
                var fields = BaseBoxFields.Deserialize(reader);
                // The payload size is the entry's declared box size minus the header bytes just
                // read. For example, a 100-byte entry with an 8-byte header leaves 92 bytes.
                // entryReader covers only these bytes, so each entry parser sees its own data.
                var dataSize = (uint)(fields.BoxSize - fields.FieldsSize);
                var entryReader = reader.Read(dataSize);

                switch (fields.Type)
                {
                    case BoxType.AvcSampleType:
                        list.Add(AvcSampleEntry.Deserialize(entryReader));
                        break;
                    case BoxType.Hev1SampleType:
                    // Both HEVC box types are parsed by the same sample entry class.
                    case BoxType.HevcSampleType:
                        list.Add(HevcSampleEntry.Deserialize(entryReader));
                        break;
                    case BoxType.Mp4AudioSampleType:
                        list.Add(Mp4AudioSampleEntry.Deserialize(entryReader));
                        break;
                    case BoxType.Mp4VisualSampleType:
                        list.Add(Mp4VisualSampleEntry.Deserialize(entryReader));
                        break;
                    default:
                        // An unknown entry type stops parsing of the whole box.
                        throw new MediaException("Unsupported box type: 0x{0:X}", fields.Type);
                }
            }

            return list;
        }
    }
}
