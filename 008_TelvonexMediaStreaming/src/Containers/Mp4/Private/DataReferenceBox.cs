/*
 * Lists one or more data-entry URL boxes. Each entry is written as a complete box after the
 * full-box header and a 32-bit entry count, and Size sums the entries' own sizes. Deserialize
 * reads 8 bytes for version, flags and count, requiring version 0, flags 0 and at least one entry.
 * For each entry it then reads the entry's header from the provider and hands the remaining body
 * length to DataEntryUrlBox.Deserialize.
 */
using Telvonex.Core.Contracts;
using Telvonex.Core.Extensions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Container for a list of <see cref="DataEntryUrlBox"/>.
/// </summary>
internal class DataReferenceBox : FullBox
{
    public DataReferenceBox(IReadOnlyList<DataEntryUrlBox> dataEntries)
        : this(new FullBoxFields(flags: 0), dataEntries)
    {
    }

    private DataReferenceBox(FullBoxFields fields, IReadOnlyList<DataEntryUrlBox> dataEntries)
        : base(fields.Version, fields.Flags)
    {
        Parameter.RequiresNotNull(dataEntries);
        // An empty list is refused here, just as a zero count is refused on read.
        Parameter.Requires(dataEntries.Count >= 1);
        DataEntries = dataEntries;
    }

    /// <inheritdoc/>
    public override ulong Size => base.Size + 4u + this.DataEntries.Aggregate(0ul, (a, b) => a + b.Size);

    /// <inheritdoc/>
    public override BoxType Type => BoxType.DataReferenceType;

    /// <summary>
    /// Gets a reference to all the <see cref="DataEntryUrlBox"/>.
    /// </summary>
    public IReadOnlyList<DataEntryUrlBox> DataEntries { get; }

    /// <inheritdoc/>
    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        // The count is written from the list's int Count. Each entry then follows with its own
        // header.
        BigEndianSerializer.Serialize(DataEntries.Count, target);

        foreach (var dataChunk in DataEntries)
        {
            dataChunk.Serialize(target);
        }
    }

    public static DataReferenceBox Deserialize(ProvideDataSpan dataProvider)
    {
        // The 8 bytes are 4 for version and flags and 4 for the entry count.
        DataSpan dataSource = dataProvider(8u);
        var dataReader = new ByteSequenceReader(dataSource.ToByteArraySpan());
        var fields = FullBox.ReadVersionAndFlags(dataReader);

        fields.ThrowIfInvalidBoxFlags(0);
        fields.ThrowIfInvalidBoxVersion(0);

        uint numberOfEntries = BigEndianDeserializer.DeserializeUInt32(dataReader);

        BaseBox.ThrowIfEntryCountIsLessThanOne(numberOfEntries, BoxType.DataReferenceType);

        var dataEntries = new List<DataEntryUrlBox>();

        for (int index = 0; index < numberOfEntries; index++)
        {
            var individualBoxFields = BaseBoxFields.Deserialize(dataProvider);
            // This subtracts the 8 or 16 header bytes already consumed. For example, a 21-byte
            // entry box with a short header leaves 13 body bytes for DataEntryUrlBox.
            ulong dataSize = individualBoxFields.BoxSize - individualBoxFields.FieldsSize;

            dataEntries.Add(DataEntryUrlBox.Deserialize(dataSize, dataProvider));
        }

        return new(fields, dataEntries);
    }
}
