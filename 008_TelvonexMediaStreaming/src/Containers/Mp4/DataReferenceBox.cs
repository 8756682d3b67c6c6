/*
 * Holds the list of data entry URL boxes and requires at least one, both on construction and on
 * parsing. It writes version and flags, an entry count and then each entry in order.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;

    internal class DataReferenceBox : FullBox
    {
        public DataReferenceBox(IReadOnlyList<DataEntryUrlBox> dataEntries)
            : this(new FullBoxFields(version: 0, flags: 0), dataEntries)
        {
        }

        private DataReferenceBox(FullBoxFields fields, IReadOnlyList<DataEntryUrlBox> dataEntries)
            : base(fields.Version, fields.Flags)
        {
            Parameter.RequiresNotNull(dataEntries);
            Parameter.Requires(dataEntries.Count >= 1);

            this.DataEntries = dataEntries;
        }

        /// <summary>
        /// Adds 4 bytes for the entry count to the full box header and the entries. If the base
        /// header is 8 bytes, a self-contained entry is 12 bytes and this box is 8 + 4 + 4 + 12 =
        /// 28.
        /// </summary>
        public override ulong Size => base.Size + 4 + this.DataEntries.Aggregate(0ul, (a, b) => a + b.Size);
        public override BoxType Type => BoxType.DataReferenceType;

        public IReadOnlyList<DataEntryUrlBox> DataEntries { get; }

        public override void Serialize(ByteSequenceWriter target)
        {
            base.Serialize(target);
            BigEndianSerializer.Serialize(this.DataEntries.Count, target);
            foreach (var dataEntry in this.DataEntries)
            {
                dataEntry.Serialize(target);
            }
        }

        public static DataReferenceBox Deserialize(ProvideDataSpan dataProvider)
        {
            // The first 8 content bytes are version and flags plus the 32-bit entry count. Version
            // and flags must both be zero, and the count must be at least one.
            var containerHeader = dataProvider(8);
            var reader = new ByteSequenceReader(containerHeader.ToByteArraySpan());
            var fields = ReadVersionAndFlags(reader);
            fields.ThrowIfInvalidBoxFlags(expectedFlags: 0);
            fields.ThrowIfInvalidBoxVersion(expectedVersion: 0);
            uint entryCount = BigEndianDeserializer.DeserializeUInt32(reader);
            ThrowIfEntryCountIsLessThanOne(entryCount, BoxType.DataReferenceType);
            IList<DataEntryUrlBox> dataEntries = new List<DataEntryUrlBox>();
            for (ulong x = 0; x < entryCount; x++)
            {
                // Each entry's header is read first, and BoxSize minus the header size is what the
                // entry then pulls from the provider, so each iteration consumes one header and
                // its content.
                var baseBoxFields = BaseBoxFields.Deserialize(dataProvider);
                var dataSize = baseBoxFields.BoxSize - baseBoxFields.FieldsSize;
                dataEntries.Add(DataEntryUrlBox.Deserialize(dataSize, dataProvider));
            }

            return new DataReferenceBox(fields, (IReadOnlyList<DataEntryUrlBox>)dataEntries);
        }
    }
}
