/*
 * Represents a media data box in two forms: one built from a position and a span of already-read
 * media data, and one built from a list of sample spans to be written. The write path emits the
 * base box header followed by each sample in order. ContentLength, the sum of the sample lengths,
 * sets the box size.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class MediaDataBox : BaseBox
{
    private readonly IReadOnlyList<DataSpan> samples;

    public MediaDataBox(ulong beginPosition, DataSpan mediaDataSpan)
    {
        BeginPosition = beginPosition;
        MediaDataSpan = mediaDataSpan;
    }

    public MediaDataBox(IReadOnlyList<DataSpan> samples)
    {
        this.samples = samples;
        ContentLength = (uint)samples.Sum(sample => sample.Length);
    }

    public DataSpan MediaDataSpan { get; }
    public ulong BeginPosition { get; }
    public override ulong Size => base.Size + ContentLength;
    public override BoxType Type => BoxType.MediaDataType;
    public uint ContentLength { get; }

    /// <summary>
    /// Builds a list whose first element is a freshly serialized header buffer and whose remaining
    /// elements are the sample spans, then wraps the list in one DataSpan.
    /// </summary>
    public override DataSpan Serialize()
    {
        var result = new List<DataSpan>(1 + samples.Count);
        var buffer = new byte[base.Size];
        base.Serialize(new ByteSequenceWriter(buffer));
        result.Add(buffer);
        foreach (var sample in samples)
            result.Add(sample);
        return new DataSpan(result);
    }

    public override void Serialize(ByteSequenceWriter target)
    {
        // The full size is checked before the header is written, so a short target fails before
        // any output.
        target.ThrowIfNotEnoughBytesAvailable(Size);
        base.Serialize(target);
        foreach (var sample in samples)
        {
            var writer = new WriteByteArraySegment(target.Write);
            _ = sample.WriteTo(writer);
        }
    }
}
