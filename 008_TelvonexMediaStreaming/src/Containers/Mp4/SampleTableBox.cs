/*
 * Models the sample table container box of an MP4 track, which groups the boxes that describe the
 * track's samples. On the write path, Size adds this box's own header size to the sizes of its
 * children, and Serialize writes the header followed by each child in a fixed order. On the read
 * path, Deserialize walks the child boxes one header at a time, passing each payload length to
 * that child type's Deserialize. It skips two known group boxes and throws on any other type. Once
 * the content is consumed, it checks that all five required children were found before building
 * the instance.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Describes media sample for given track. It is required for track to be serialized and demultiplexed properly.
    /// </summary>
    internal class SampleTableBox : BaseBox
    {
        /// <summary>
        /// The first five boxes are required. The last three may be null; a null box adds nothing
        /// to Size and writes nothing in Serialize.
        /// </summary>
        public SampleTableBox(
            SampleDescriptionBox sampleDescriptionBox,
            TimeToSampleBox timeToSampleBox,
            SampleToChunkBox sampleToChunkBox,
            ChunkOffsetBox chunkOffsetBox,
            SampleSizeBox sampleSizeBox,
            SyncSampleBox syncSampleBox = null,
            CompositionTimeToSampleBox compositionTimeToSampleBox = null,
            IndependentAndDisposableSamplesBox independentAndDisposableSamplesBox = null)
        {
            // Size and Serialize dereference these five children without null checks, so they are
            // rejected here. The three optional boxes are stored as given, including null.
            Core.Contracts.Parameter.RequiresNotNull(sampleDescriptionBox);
            Core.Contracts.Parameter.RequiresNotNull(timeToSampleBox);
            Core.Contracts.Parameter.RequiresNotNull(sampleToChunkBox);
            Core.Contracts.Parameter.RequiresNotNull(chunkOffsetBox);
            Core.Contracts.Parameter.RequiresNotNull(sampleSizeBox);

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
        /// The total size of the box serialized with its header
        /// </summary>
        public override ulong Size =>
            base.Size + this.SampleDescriptionBox.Size +
            this.TimeToSampleBox.Size +
            this.SampleToChunkBox.Size +
            this.ChunkOffsetBox.Size +
            this.SampleSizeBox.Size +
            // Optional fields
            (ulong)(this.SyncSampleBox?.Size ?? 0) +
            (ulong)(this.CompositionTimeToSampleBox?.Size ?? 0) +
            (ulong)(this.IndependentAndDisposableSamplesBox?.Size ?? 0);

        public override BoxType Type => BoxType.SampleTableType;

        public SampleDescriptionBox SampleDescriptionBox { get; }

        public TimeToSampleBox TimeToSampleBox { get; }

        public CompositionTimeToSampleBox CompositionTimeToSampleBox { get; }

        public SampleToChunkBox SampleToChunkBox { get; }

        public ChunkOffsetBox ChunkOffsetBox { get; }

        public SampleSizeBox SampleSizeBox { get; }

        public SyncSampleBox SyncSampleBox { get; }

        public IndependentAndDisposableSamplesBox IndependentAndDisposableSamplesBox { get; }

        /// <summary>
        /// Serializes the box into specified data <paramref name="target" />
        /// </summary>
        public override void Serialize(ByteSequenceWriter target)
        {
            // Writes this box's own header first. The children then follow in a fixed order: the
            // five required boxes, then whichever optional boxes are present.
            base.Serialize(target);
            this.SampleDescriptionBox.Serialize(target);
            this.TimeToSampleBox.Serialize(target);
            this.SampleToChunkBox.Serialize(target);
            this.ChunkOffsetBox.Serialize(target);
            this.SampleSizeBox.Serialize(target);

            // A null optional box is skipped here, matching the zero it contributes to Size, so
            // the written length and the computed Size stay equal.
            this.SyncSampleBox?.Serialize(target);
            this.CompositionTimeToSampleBox?.Serialize(target);
            this.IndependentAndDisposableSamplesBox?.Serialize(target);
        }

        /// <summary>
        /// contentDataSize is the payload length after this box's header. Children may appear in
        /// any order, and reading continues until exactly that many bytes of child boxes have been
        /// consumed.
        /// </summary>
        internal static SampleTableBox Deserialize(ulong contentDataSize, ProvideDataSpan dataProvider) {
            // Mandatory fields
            SampleDescriptionBox sampleDescriptionBox = null;
            TimeToSampleBox timeToSampleBox = null;
            SampleToChunkBox sampleToChunkBox = null;
            ChunkOffsetBox chunkOffsetBox = null;
            SampleSizeBox sampleSizeBox = null;
            
            // Optional fields
            SyncSampleBox syncSampleBox = null;
            CompositionTimeToSampleBox compositionTimeToSampleBox = null;
            IndependentAndDisposableSamplesBox independentAndDisposableSamplesBox = null;

            // Counts whole child boxes, headers included, so it can be compared directly with
            // contentDataSize.
            var totalDataReadLength = (ulong)0;
            while (totalDataReadLength < contentDataSize) {
                var boxFields = BaseBoxFields.Deserialize(dataProvider);
                // The loop condition guarantees totalDataReadLength < contentDataSize, so the
                // subtraction cannot underflow. For example, with contentDataSize 100 and 60 bytes
                // already read, a child claiming 50 bytes exceeds the remaining 40 and throws. A
                // size smaller than the child's own header is also rejected.
                if (boxFields.BoxSize < boxFields.FieldsSize ||
                    boxFields.BoxSize > contentDataSize - totalDataReadLength)
                {
                    throw new MediaException("Invalid box size: {0}", boxFields.BoxSize);
                }
                totalDataReadLength += boxFields.BoxSize;

                // The child's payload length after its header. For example, BoxSize 24 with an
                // 8-byte header leaves 16 bytes for the child's Deserialize.
                var theRestOfTheBoxDataSize = boxFields.BoxSize - boxFields.FieldsSize;
                switch (boxFields.Type)
                {
                    case BoxType.SampleDescriptionType:
                        // Unlike the other children, the sample description box receives its bytes
                        // already pulled from the provider as a span, rather than the provider
                        // itself.
                        sampleDescriptionBox = SampleDescriptionBox.Deserialize(dataProvider(theRestOfTheBoxDataSize).ToByteArraySpan());
                        break;
                    case BoxType.TimeToSampleType:
                        timeToSampleBox = TimeToSampleBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.CompositionTimeToSampleType:
                        compositionTimeToSampleBox = CompositionTimeToSampleBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.SampleTimeToChunkType:
                        sampleToChunkBox = SampleToChunkBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.SampleSizeType:
                        sampleSizeBox = SampleSizeBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.ChunkOffsetType:
                        // The small and large chunk offset variants both fill the same field. If
                        // both appear, or a child type repeats, the one read last wins.
                        chunkOffsetBox = ChunkSmallOffsetBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.ChunkLargeOffsetType:
                        chunkOffsetBox = ChunkLargeOffsetBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.SyncSampleType:
                        syncSampleBox = SyncSampleBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.IndependentAndDisposableSamplesType:
                        independentAndDisposableSamplesBox = IndependentAndDisposableSamplesBox.Deserialize(theRestOfTheBoxDataSize, dataProvider);
                        break;
                    case BoxType.SampleToGroupType:
                    case BoxType.SampleGroupDescriptionType:
                        // Some optional fields we are intentionally skipping
                        dataProvider(theRestOfTheBoxDataSize);
                        break;
                    default:
                        // Any other child type stops parsing, because its payload length would
                        // otherwise have to be skipped blindly.
                        throw new MediaException("Unexpected box type: {0}", boxFields.Type);
                }
            }

            // The required children are checked only after the loop, so their order in the data
            // does not matter. A missing chunk offset box is reported as the small variant's type,
            // even though either variant satisfies the check.
            ThrowIfMissingBox(sampleDescriptionBox, BoxType.SampleDescriptionType);
            ThrowIfMissingBox(timeToSampleBox, BoxType.TimeToSampleType);
            ThrowIfMissingBox(sampleToChunkBox, BoxType.SampleTimeToChunkType);
            ThrowIfMissingBox(sampleSizeBox, BoxType.SampleSizeType);
            ThrowIfMissingBox(chunkOffsetBox, BoxType.ChunkOffsetType);

            return new SampleTableBox(
                sampleDescriptionBox, 
                timeToSampleBox,
                sampleToChunkBox,
                chunkOffsetBox,
                sampleSizeBox,
                syncSampleBox, 
                compositionTimeToSampleBox, 
                independentAndDisposableSamplesBox);
        }
    }
}
