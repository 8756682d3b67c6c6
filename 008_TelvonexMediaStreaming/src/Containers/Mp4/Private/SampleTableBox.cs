/*
 * Models the sample table box, which contains the tables mapping each sample of a track to its
 * description, timing, chunk, size and file offset. Deserialize reads child boxes one after
 * another from a data provider until their sizes add up to the content size. It keeps the
 * recognized children, discards sample group boxes and rejects any other type. The five required
 * tables must all be found; the sync, composition offset and dependency tables are optional and
 * stay null when absent. Size and Serialize cover the same children in a fixed order.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

internal class SampleTableBox : BaseBox
{
    public SampleTableBox(SampleDescriptionBox sampleDescriptionBox,
                          TimeToSampleBox timeToSampleBox,
                          SampleToChunkBox sampleToChunkBox,
                          ChunkOffsetBox chunkOffsetBox,
                          SampleSizeBox sampleSizeBox,
                          SyncSampleBox syncSampleBox = null,
                          CompositionTimeToSampleBox compositionTimeToSampleBox = null,
                          IndependentAndDisposableSamplesBox independentAndDisposableSamplesBox = null)
    {
        // The five core tables are required; the last three parameters may be null.
        Parameter.RequiresNotNull(sampleDescriptionBox, nameof(sampleDescriptionBox));
        Parameter.RequiresNotNull(timeToSampleBox, nameof(timeToSampleBox));
        Parameter.RequiresNotNull(sampleToChunkBox, nameof(sampleToChunkBox));
        Parameter.RequiresNotNull(chunkOffsetBox, nameof(chunkOffsetBox));
        Parameter.RequiresNotNull(sampleSizeBox, nameof(sampleSizeBox));

        this.SampleDescriptionBox = sampleDescriptionBox;
        this.TimeToSampleBox = timeToSampleBox;
        this.SampleToChunkBox = sampleToChunkBox;
        this.ChunkOffsetBox = chunkOffsetBox;
        this.SampleSizeBox = sampleSizeBox;
        this.SyncSampleBox = syncSampleBox;
        this.CompositionTimeToSampleBox = compositionTimeToSampleBox;
        this.IndependentAndDisposableSamplesBox = independentAndDisposableSamplesBox;
    }

    /// <summary>
    /// Absent optional boxes add nothing to the total; present ones add their full size.
    /// </summary>
    public override ulong Size => base.Size
                                  + this.SampleDescriptionBox.Size
                                  + this.TimeToSampleBox.Size
                                  + this.SampleToChunkBox.Size
                                  + this.ChunkOffsetBox.Size
                                  + this.SampleSizeBox.Size
                                  + (ulong)(this.SyncSampleBox?.Size ?? 0)
                                  + (ulong)(this.CompositionTimeToSampleBox?.Size ?? 0)
                                  + (ulong)(this.IndependentAndDisposableSamplesBox?.Size ?? 0);
    public override BoxType Type => BoxType.SampleTableType;

    public SampleDescriptionBox SampleDescriptionBox { get; }
    public TimeToSampleBox TimeToSampleBox { get; }
    public CompositionTimeToSampleBox CompositionTimeToSampleBox { get; }
    public SampleToChunkBox SampleToChunkBox { get; }
    public ChunkOffsetBox ChunkOffsetBox { get; }
    public SampleSizeBox SampleSizeBox { get; }
    public SyncSampleBox SyncSampleBox { get; }
    public IndependentAndDisposableSamplesBox IndependentAndDisposableSamplesBox { get; }

    public override void Serialize(ByteSequenceWriter target)
    {
        // Children are written after this box's header in a fixed order: description,
        // time-to-sample, sample-to-chunk, chunk offsets and sizes, then the sync, composition
        // offset and dependency boxes when present.
        base.Serialize(target);
        this.SampleDescriptionBox.Serialize(target);
        this.TimeToSampleBox.Serialize(target);
        this.SampleToChunkBox.Serialize(target);
        this.ChunkOffsetBox.Serialize(target);
        this.SampleSizeBox.Serialize(target);
        this.SyncSampleBox?.Serialize(target);
        this.CompositionTimeToSampleBox?.Serialize(target);
        this.IndependentAndDisposableSamplesBox?.Serialize(target);
    }

    /// <summary>
    /// contentDataSize is the size of this box's content without its own header. Each call to
    /// dataProvider yields the next bytes of the stream, so the children must be consumed strictly
    /// in order.
    /// </summary>
    internal static SampleTableBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider)
    {
        SampleDescriptionBox sampleDescriptionBox = null;
        TimeToSampleBox timeToSampleBox = null;
        CompositionTimeToSampleBox compositionOffsetBox = null;
        SampleToChunkBox sampleToChunkBox = null;
        ChunkOffsetBox chunkOffsetBox = null;
        SampleSizeBox sampleSizeBox = null;
        SyncSampleBox syncSampleBox = null;
        IndependentAndDisposableSamplesBox independentAndDisposableSamplesBox = null;

        ulong sampleTableBytesRead = 0;
        while (sampleTableBytesRead < contentDataSize)
        {
            var boxFields = BaseBoxFields.Deserialize(dataProvider);
            // The whole child box size, header included, counts toward the total, so the loop ends
            // after the child whose end reaches the content size.
            sampleTableBytesRead += boxFields.BoxSize;
            // The size of the child's content only; each child deserializer is given this many
            // bytes.
            var boxDataSize = boxFields.BoxSize - boxFields.FieldsSize;

            switch (boxFields.Type)
            {
                case BoxType.SampleDescriptionType:
                    // The description box is read as one block and parsed from a byte span, while
                    // the other children read from the provider themselves.
                    sampleDescriptionBox = Private.SampleDescriptionBox.Deserialize(dataProvider(boxDataSize).ToByteArraySpan());
                    break;
                case BoxType.TimeToSampleType:
                    timeToSampleBox = Private.TimeToSampleBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.CompositionTimeToSampleType:
                    compositionOffsetBox = Private.CompositionTimeToSampleBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.SampleTimeToChunkType:
                    sampleToChunkBox = Private.SampleToChunkBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.SampleSizeType:
                    sampleSizeBox = Private.SampleSizeBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.ChunkOffsetType:
                    // The small and large chunk offset variants fill the same slot, so if both
                    // appear the later one is kept.
                    chunkOffsetBox = ChunkSmallOffsetBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.ChunkLargeOffsetType:
                    chunkOffsetBox = ChunkLargeOffsetBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.SyncSampleType:
                    syncSampleBox = Private.SyncSampleBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.IndependentAndDisposableSamplesType:
                    independentAndDisposableSamplesBox = Private.IndependentAndDisposableSamplesBox.Deserialize(boxDataSize, dataProvider);
                    break;
                case BoxType.SampleToGroupType:
                case BoxType.SampleGroupDescriptionType:
                    // Sample group boxes are not modeled. Their content is read and dropped so the
                    // stream stays lined up with the next child.
                    dataProvider(boxDataSize);
                    break;
                // Any other child type stops parsing.
                default: throw new GeneralMediaException($"Unexpected box type: {boxFields.Type}");
            }
        }

        // These checks run only after all children are read, because the loop accepts children in
        // any order.
        ThrowIfMissingBox(sampleDescriptionBox, BoxType.SampleDescriptionType);
        ThrowIfMissingBox(timeToSampleBox, BoxType.TimeToSampleType);
        ThrowIfMissingBox(sampleToChunkBox, BoxType.SampleTimeToChunkType);
        ThrowIfMissingBox(sampleSizeBox, BoxType.SampleSizeType);
        ThrowIfMissingBox(chunkOffsetBox, BoxType.ChunkOffsetType);

        return new SampleTableBox(sampleDescriptionBox,
                                  timeToSampleBox,
                                  sampleToChunkBox,
                                  chunkOffsetBox,
                                  sampleSizeBox,
                                  syncSampleBox,
                                  compositionOffsetBox,
                                  independentAndDisposableSamplesBox);
    }
}
