/*
 * Holds the per-sample tables and header boxes for one fragment of a track. It builds the track
 * fragment box once the offset to the fragment's media data is supplied.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides information for generating a set of track fragment boxes for one media type (video or audio).
    /// </summary>
    internal class TrackFragmentBoxProvider
    {
        /// <summary>
        /// Sample count given to the run box; the three per-sample lists are passed along without
        /// being checked against it.
        /// </summary>
        private readonly uint mediaFramesCount;
        private readonly IReadOnlyList<uint> frameDurations;
        private readonly IReadOnlyList<uint> sampleSizes;
        private readonly SampleFlags? firstSampleFlags;
        private readonly TrackFragmentHeaderBox trackFragmentHeaderBox;
        private readonly TrackFragmentBaseMediaDecodeTimeBox trackFragmentBaseMediaDecodeTimeBox;
        private readonly IReadOnlyList<SampleFlags> sampleFlags;
        private readonly IReadOnlyList<uint> sampleCompositionTimeOffsets;

        public TrackFragmentBoxProvider(
            uint trackId,
            uint timeFromStart,
            uint mediaFramesCount,
            IReadOnlyList<uint> frameDurations,
            IReadOnlyList<uint> sampleSizes,
            SampleFlags? firstSampleFlags,
            IReadOnlyList<SampleFlags> sampleFlags,
            IReadOnlyList<uint> sampleCompositionTimeOffsets)
        {
            this.mediaFramesCount = mediaFramesCount;
            this.frameDurations = frameDurations;
            this.sampleSizes = sampleSizes;
            this.firstSampleFlags = firstSampleFlags;
            this.sampleFlags = sampleFlags;
            this.sampleCompositionTimeOffsets = sampleCompositionTimeOffsets;

            // Built once and shared by every box that GetTrackFragmentBox returns; only the track
            // id is supplied.
            this.trackFragmentHeaderBox = new TrackFragmentHeaderBox(trackId, null, null, null, null, null);
            // The base decode time is taken as given and shared by every box that is built.
            this.trackFragmentBaseMediaDecodeTimeBox = new TrackFragmentBaseMediaDecodeTimeBox(timeFromStart);
        }

        public TrackFragmentBox GetTrackFragmentBox(ulong trackMediaDataOffset)
        {
            // The run box is rebuilt on each call so that it can carry a different data offset,
            // which is narrowed to int as the run box takes it.
            var trackFragmentRunBox = new TrackFragmentRunBox(
                this.mediaFramesCount,
                (int)trackMediaDataOffset,
                this.firstSampleFlags,
                this.frameDurations,
                this.sampleSizes,
                this.sampleFlags,
                this.sampleCompositionTimeOffsets);
            return new TrackFragmentBox(this.trackFragmentHeaderBox, this.trackFragmentBaseMediaDecodeTimeBox, trackFragmentRunBox);
        }
    }
}
