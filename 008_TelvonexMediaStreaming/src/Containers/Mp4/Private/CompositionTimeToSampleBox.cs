/*
 * Stores runs of samples that share a composition time offset. Each run is written as a 32-bit
 * sample count and a signed 32-bit offset, after the full-box header and an entry count. Boxes
 * built in code use version 1, which has signed offsets. Deserialize accepts version 0, read as
 * unsigned, and version 1, read as signed. Both versions widen the offset to long inside
 * CompositionOffsetEntry. Serialize range-checks each offset against int before writing it.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;
using System.Collections.ObjectModel;

namespace Telvonex.MediaStreaming.Containers.Mp4;

/// <summary>
/// Box containing composition time sample offset data.
/// </summary>
internal class CompositionTimeToSampleBox : FullBox
{
    private const byte Version0 = 0;
    private const byte Version1 = 1;

    /// <summary>
    /// Version values that Deserialize accepts. Any other version is rejected before the entries
    /// are read.
    /// </summary>
    private static readonly IEnumerable<byte> SupportedVersions = new byte[] { Version0, Version1 };

    /// <summary>
    /// New boxes are always version 1 with flags 0, so their offsets may be negative.
    /// </summary>
    public CompositionTimeToSampleBox(IReadOnlyList<CompositionOffsetEntry> compositionOffsetEntries)
        : this(new FullBoxFields(Version1, 0), compositionOffsetEntries)
    {
    }

    private CompositionTimeToSampleBox(FullBoxFields fields, IReadOnlyList<CompositionOffsetEntry> compositionOffsetEntries)
        : base(fields.Version, fields.Flags)
    {
        Parameter.RequiresNotNull(compositionOffsetEntries);
        CompositionOffsetEntries = compositionOffsetEntries;
    }

    /// <summary>
    /// Each entry takes CompositionOffsetEntry.Size = 8 bytes, a 4-byte count plus a 4-byte offset.
    /// For example, 2 entries add 4 + 16 = 20 bytes to the full-box header.
    /// </summary>
    public override ulong Size => base.Size + 4u + (ulong)(CompositionOffsetEntries.Count * CompositionOffsetEntry.Size);
    public override BoxType Type => BoxType.CompositionTimeToSampleType;
    public IReadOnlyList<CompositionOffsetEntry> CompositionOffsetEntries { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);

        BigEndianSerializer.Serialize((uint)CompositionOffsetEntries.Count, target);

        foreach (var entry in CompositionOffsetEntries)
        {
            // The offset is a long but is written as a signed 32-bit value, so anything outside
            // int range throws instead of being truncated. For example, 3000000000 from a
            // version-0 read cannot be written back.
            if (entry.SampleOffset > int.MaxValue || entry.SampleOffset < int.MinValue)
            {
                throw new GeneralMediaException("Composition offset value was either too large or too small.");
            }

            BigEndianSerializer.Serialize(entry.SampleCount, target);
            BigEndianSerializer.Serialize((int)entry.SampleOffset, target);
        }
    }

    internal static CompositionTimeToSampleBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
    {
        DataSpan data = dataProvider(dataSize);
        var byteSequenceReader = new ByteSequenceReader(data.ToByteArraySpan());
        FullBoxFields fields = FullBox.ReadVersionAndFlags(byteSequenceReader);

        fields.ThrowIfInvalidBoxFlags(0);

        // Flags must be 0, and the version is checked here so that the switch below only sees 0 or
        // 1.
        if (!SupportedVersions.Any(version => version == fields.Version))
        {
            throw new GeneralMediaException($"Unsupported box version: {fields.Version}");
        }

        uint numberOfEntries = BigEndianDeserializer.DeserializeUInt32(byteSequenceReader);
        IReadOnlyList<CompositionOffsetEntry> entries;

        switch (fields.Version)
        {
            case Version0:
                entries = ReadCompositionOffsetEntriesVersion0(numberOfEntries, byteSequenceReader);
                break;
            case Version1:
                entries = ReadCompositionOffsetEntriesVersion1(numberOfEntries, byteSequenceReader);
                break;
            default:
                // This branch is unreachable after the SupportedVersions check, but it keeps
                // entries definitely assigned.
                throw Asserter.FailException($"Unexpected version '{fields.Version}' encountered.");
        }

        return new CompositionTimeToSampleBox(fields, entries);
    }

    private static ReadOnlyCollection<CompositionOffsetEntry> ReadCompositionOffsetEntriesVersion0(uint entryCount, ByteSequenceReader byteSequenceReader)
    {
        var entries = new List<CompositionOffsetEntry>();
        for (int i = 0; i < entryCount; i++)
        {
            // Arguments are evaluated left to right, so the count is read before the offset.
            // Version-0 offsets are unsigned and widen to long, so the bytes FF FF FF FF read as
            // 4294967295.
            entries.Add(new CompositionOffsetEntry(BigEndianDeserializer.DeserializeUInt32(byteSequenceReader), BigEndianDeserializer.DeserializeUInt32(byteSequenceReader)));
        }

        return entries.AsReadOnly();
    }

    private static ReadOnlyCollection<CompositionOffsetEntry> ReadCompositionOffsetEntriesVersion1(uint entryCount, ByteSequenceReader byteSequenceReader)
    {
        var entries = new List<CompositionOffsetEntry>();
        for (int i = 0; i < entryCount; i++)
        {
            // Version-1 offsets are signed, so the same bytes FF FF FF FF read as -1.
            entries.Add(new CompositionOffsetEntry(BigEndianDeserializer.DeserializeUInt32(byteSequenceReader), BigEndianDeserializer.DeserializeInt32(byteSequenceReader)));
        }

        return entries.AsReadOnly();
    }
}
