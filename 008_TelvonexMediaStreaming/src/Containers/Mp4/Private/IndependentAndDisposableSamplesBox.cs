/*
 * Parses a box that stores one byte per sample and keeps, for each sample, the two-bit value found
 * in bits 2 and 3 of that byte. Only version 0 with flags 0 is accepted, and Size counts one byte
 * per stored entry after the full-box header.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class IndependentAndDisposableSamplesBox : FullBox
{
    private IndependentAndDisposableSamplesBox(FullBoxFields fields, IReadOnlyList<int> sampleDependencies)
        : base(fields.Version, fields.Flags)
    {
        Parameter.RequiresNotNull(sampleDependencies);
        SampleDependencies = sampleDependencies;
    }

    public override ulong Size => base.Size + (uint)SampleDependencies.Count;
    public override BoxType Type => BoxType.IndependentAndDisposableSamplesType;
    public IReadOnlyList<int> SampleDependencies { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
    }

    public static IndependentAndDisposableSamplesBox Deserialize(ulong dataSize, ProvideDataSpan dataProvider)
    {
        var dataSpan = dataProvider(dataSize);
        var byteSequenceReader = new ByteSequenceReader(dataSpan.ToByteArraySpan());
        var fields = ReadVersionAndFlags(byteSequenceReader);

        fields.ThrowIfInvalidBoxFlags(0);
        fields.ThrowIfInvalidBoxVersion(0);

        var sampleDependencies = new List<int>();
        // The loop runs until the content is exhausted, so the entry count equals the number of
        // bytes after version and flags.
        while (byteSequenceReader.RemainingBytes != 0)
        {
            var value = BigEndianDeserializer.DeserializeByte(byteSequenceReader);
            // In C# the shift binds tighter than the mask, so a byte of 0x08 (binary 00001000)
            // yields 2 and 0x3C yields 3.
            var sampleDependencyValue = value >> 2 & 0b11;
            sampleDependencies.Add(sampleDependencyValue);
        }

        return new IndependentAndDisposableSamplesBox(fields, sampleDependencies);
    }
}
