/*
 * Models an MP4 sample size box: a default sample size, a sample count and, when the default is
 * zero, one size per sample. Serialize writes the version and flags, then the default size, the
 * count and any entries, all big-endian. Deserialize reads the same layout back, accepting only
 * version 0 with flags 0.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class SampleSizeBox : FullBox
{
    public SampleSizeBox(uint defaultSampleSize,
                         IReadOnlyList<uint> entrySizes)
    : base(0, 0)
    {
        DefaultSampleSize = defaultSampleSize;
        EntrySizes = entrySizes;
    }

    private SampleSizeBox(FullBoxFields fields,
                          uint defaultSampleSize,
                          IReadOnlyList<uint> entrySizes = null)
    : base(fields.Version, fields.Flags)
    {
        DefaultSampleSize = defaultSampleSize;
        EntrySizes = entrySizes;
    }

    /// <summary>
    /// Full-box header plus two 32-bit fields plus four bytes per entry; for example, three entries
    /// add 8 + 12 = 20 bytes to base.Size.
    /// </summary>
    public override ulong Size => base.Size + sizeof(uint) + sizeof(uint) + (ulong)(sizeof(uint) * (EntrySizes?.Count ?? 0));
    public override BoxType Type => BoxType.SampleSizeType;
    public uint DefaultSampleSize { get; }
    public IReadOnlyList<uint> EntrySizes { get; }
    /// <summary>
    /// When entries exist, their count wins; otherwise the count read by Deserialize is reported,
    /// which is zero for boxes built with null entries.
    /// </summary>
    public uint SampleCount => EntrySizes != null ? (uint)EntrySizes.Count : _sampleCount;
    private uint _sampleCount;

    public override void Serialize(ByteSequenceWriter target)
    {
        base.Serialize(target);
        BigEndianSerializer.Serialize(DefaultSampleSize, target);
        BigEndianSerializer.Serialize(SampleCount, target);
        // A null entry list writes no entries, matching Size's zero contribution.
        foreach (var entrySize in EntrySizes ?? new List<uint>())
        {
            BigEndianSerializer.Serialize(entrySize, target);
        }
    }

    internal static SampleSizeBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
    {
        var boxSource = dataProvider(dataSize);
        var reader = new ByteSequenceReader(boxSource.ToByteArraySpan());

        var fields = ReadVersionAndFlags(reader);
        fields.ThrowIfInvalidBoxFlags(0);
        fields.ThrowIfInvalidBoxVersion(0);

        var sampleSize = BigEndianDeserializer.DeserializeUInt32(reader);
        var sampleCount = BigEndianDeserializer.DeserializeUInt32(reader);

        // A zero default size means a table of sampleCount per-sample sizes follows.
        if (sampleSize == 0)
        {
            var entrySizes = new List<uint>();
            for (var i = 0; i < sampleCount; i++)
            {
                entrySizes.Add(BigEndianDeserializer.DeserializeUInt32(reader));
            }

            return new SampleSizeBox(fields, sampleSize, entrySizes);
        }

        // No table follows here, so the count is kept in the private field for SampleCount and
        // reserialization.
        return new SampleSizeBox(fields, sampleSize) { _sampleCount = sampleCount };
    }
}
