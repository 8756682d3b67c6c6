/*
 * Prepares the parts of one track fragment in advance and builds the fragment once its media data
 * offset is known. The constructor creates a fragment header that carries only the track id, plus
 * a version 0 decode-time box. GetTrackFragmentBox then adds a new run box on each call.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// This class generates a track fragment box.
    /// </summary>
    internal class TrackFragmentBoxProvider
    {
        private readonly uint mediaFramesCount;
        private readonly IReadOnlyList<uint> frameDurations;
        private readonly IReadOnlyList<uint> sampleSizes;
        private readonly SampleFlags? firstSampleFlags;
        private readonly TrackFragmentHeaderBox trackFragmentHeaderBox;
        private readonly TrackFragmentBaseMediaDecodeTimeBox trackFragmentBaseMediaDecodeTimeBox;
        private readonly IReadOnlyList<SampleFlags> sampleFlags;
        private readonly IReadOnlyList<long> sampleCompositionTimeOffsets;

        /// <summary>
        /// The lists are stored as given, not copied, so later changes to them show up in boxes
        /// built afterwards.
        /// </summary>
        public TrackFragmentBoxProvider(uint trackId, uint timeFromStart, uint mediaFramesCount, IReadOnlyList<uint> frameDurations, IReadOnlyList<uint> sampleSizes, SampleFlags? firstSampleFlags, IReadOnlyList<SampleFlags> sampleFlags, IReadOnlyList<long> sampleCompositionTimeOffsets)
        {
            this.mediaFramesCount = mediaFramesCount;
            this.frameDurations = frameDurations;
            this.sampleSizes = sampleSizes;
            this.firstSampleFlags = firstSampleFlags;
            this.sampleFlags = sampleFlags;
            this.sampleCompositionTimeOffsets = sampleCompositionTimeOffsets;
            trackFragmentHeaderBox = new TrackFragmentHeaderBox(trackId, null, null, null, null, null);
            trackFragmentBaseMediaDecodeTimeBox = new TrackFragmentBaseMediaDecodeTimeBox(timeFromStart);
        }

        /// <param name="trackMediaDataOffset">The offset from the begining of the mdat atom data content.</param>
        public TrackFragmentBox GetTrackFragmentBox(ulong trackMediaDataOffset)
        {
            // The offset reaches the run box as an int. Every call creates a new run box but
            // shares the same header and decode-time instances.
            var trackFragmentRunBox = new TrackFragmentRunBox(mediaFramesCount, (int)trackMediaDataOffset, firstSampleFlags, frameDurations, sampleSizes, sampleFlags, sampleCompositionTimeOffsets);
            return new TrackFragmentBox(trackFragmentHeaderBox, trackFragmentBaseMediaDecodeTimeBox, trackFragmentRunBox);
        }
    }
}
