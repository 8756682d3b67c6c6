/*
 * Models the sample description box: a full box that holds an entry count followed by the sample
 * entries describing a track's coding format. Deserialize checks the version and flags, reads the
 * count and then each entry. It picks the matching SampleEntry subclass from each entry's box
 * type. Serialize writes the same layout back through each entry's own serializer.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Containers.Mp4.Private.Av1;
using Telvonex.MediaStreaming.Containers.Mp4.Private.H264;
using Telvonex.MediaStreaming.Containers.Mp4.Private.H265;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class SampleDescriptionBox : FullBox
{
    /// <summary>
    /// Public construction always uses version 0 and flags 0, the only values Deserialize accepts.
    /// </summary>
    public SampleDescriptionBox(IReadOnlyList<SampleEntry> sampleEntries)
        : this(new FullBoxFields(0, 0), sampleEntries)
    {
    }

    private SampleDescriptionBox(FullBoxFields fields,
                                 IReadOnlyList<SampleEntry> sampleEntries)
    : base(fields.Version, fields.Flags)
    {
        Parameter.RequiresNotNull(sampleEntries, nameof(sampleEntries));
        SampleEntries = sampleEntries;
    }

    /// <summary>
    /// The full box header, plus the 4-byte entry count, plus the sum of each entry's own Size.
    /// </summary>
    public override ulong Size => base.Size + sizeof(uint) + SampleEntries.Aggregate(0UL, (a, b) => a + b.Size);
    public override BoxType Type => BoxType.SampleDescriptionType;

    public IReadOnlyList<SampleEntry> SampleEntries { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        // The count is written as a big-endian 32-bit value ahead of the entries, matching what
        // DeserializeSampleEntries reads first.
        BigEndianSerializer.Serialize((uint)SampleEntries.Count, target);
        foreach (var sampleEntry in SampleEntries)
        {
            sampleEntry.Serialize(target);
        }
    }

    public static SampleDescriptionBox Deserialize(ByteArraySpan source)
    {
        var reader = new ByteSequenceReader(source);
        var fields = ReadVersionAndFlags(reader);
        fields.ThrowIfInvalidBoxFlags(0);
        fields.ThrowIfInvalidBoxVersion(0);
        var sampleEntries = DeserializeSampleEntries(reader);
        return new SampleDescriptionBox(fields, sampleEntries);
    }

    private static ReadOnlyCollection<SampleEntry> DeserializeSampleEntries(ByteSequenceReader reader)
    {
        var entryCount = BigEndianDeserializer.DeserializeUInt32(reader);
        // The count is validated before any entry is read.
        ThrowIfEntryCountIsLessThanOne(entryCount, BoxType.SampleDescriptionType);

        var sampleEntries = new List<SampleEntry>();
        for (var i = 0; i < entryCount; i++)
        {
            var boxFields = BaseBoxFields.Deserialize(reader);
            // An entry's body is its box size minus the header just read. Reading it as its own
            // span keeps each entry deserializer from running into the next entry.
            var sampleEntryData = reader.Read((uint)(boxFields.BoxSize - boxFields.FieldsSize));

            switch (boxFields.Type)
            {
                case BoxType.AvcSampleType:
                    sampleEntries.Add(AvcSampleEntry.Deserialize(sampleEntryData));
                    break;
                case BoxType.Av1SampleType:
                    sampleEntries.Add(Av1SampleEntry.Deserialize(sampleEntryData));
                    break;
                case BoxType.Hev1SampleType:
                // Both HEVC sample entry types share one deserializer.
                case BoxType.HevcSampleType:
                    sampleEntries.Add(HevcSampleEntry.Deserialize(sampleEntryData));
                    break;
                case BoxType.Mp4AudioSampleType:
                    sampleEntries.Add(Mp4AudioSampleEntry.Deserialize(sampleEntryData));
                    break;
                case BoxType.Mp4VisualSampleType:
                    sampleEntries.Add(Mp4VisualSampleEntry.Deserialize(sampleEntryData));
                    break;
                // Any other entry type stops parsing, and the message shows the type in
                // hexadecimal.
                default:
                    throw new GeneralMediaException($"Unsupported box type: 0x{boxFields.Type:X}");
            }
        }

        return sampleEntries.AsReadOnly();
    }
}
