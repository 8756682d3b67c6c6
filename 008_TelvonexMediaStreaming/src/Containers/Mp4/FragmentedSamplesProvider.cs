/*
 * Turns one track fragment run into a list of samples, each with a sync flag, a timestamp in ticks
 * and its frame data cut from the media data box. Sizes, durations and flags come from the run's
 * per-sample lists when present, otherwise from the fragment header defaults, then the track
 * extends defaults. GetSamples checks those sources, finds where the run's data starts within the
 * media data span, and walks the samples in order, advancing a byte offset and the caller's tick
 * counter together.
 */
using System;
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    internal class FragmentedSamplesProvider
    {
        private readonly TrackExtendsBox trackExtendsBox;
        private readonly TrackFragmentHeaderBox trackFragmentHeaderBox;
        private readonly TrackFragmentRunBox trackFragmentRunBox;
        private readonly DataSpan mediaDataSpan;
        private readonly uint movieFragmentPosition;
        /// <summary>
        /// Used to turn file positions into offsets within mediaDataSpan.
        /// </summary>
        private readonly uint mediaDataPosition;
        private readonly Func<DataSpan, DataSpan> accessUnitPrefixConverter;

        public FragmentedSamplesProvider(
            TrackExtendsBox trackExtendsBox,
            TrackFragmentBox trackFragmentBox,
            uint movieFragmentPosition,
            MediaDataBoxInfo mediaDataBoxInfo,
            Func<DataSpan, DataSpan> accessUnitPrefixConverter)
        {
            this.trackExtendsBox = trackExtendsBox;
            this.movieFragmentPosition = movieFragmentPosition;
            this.accessUnitPrefixConverter = accessUnitPrefixConverter;
            this.mediaDataSpan = mediaDataBoxInfo.MediaDataSpan;
            this.mediaDataPosition = mediaDataBoxInfo.Position;
            // Throws at construction when the fragment has no run box, so later members use it
            // without a null check.
            this.trackFragmentRunBox = GetTrackFragmentRunBox(trackFragmentBox);
            this.trackFragmentHeaderBox = trackFragmentBox.TrackFragmentHeaderBox;
        }

        /// <summary>
        /// ticksOffset holds the first sample's decode time on entry and the time just after the
        /// last sample on return, letting the caller chain fragments. Starting at 1000 with
        /// durations 512 and composition offsets 0 and 1024, samples are stamped 1000 and 2536 and
        /// ticksOffset ends at 2024.
        /// </summary>
        public IReadOnlyList<SampleData> GetSamples(ref uint ticksOffset)
        {
            VerifySampleDurationsPresent();
            VerifySampleSizesPresent();

            var sampleCount = trackFragmentRunBox.SampleCount;
            VerifySampleListLength(trackFragmentRunBox.SampleSizes, sampleCount, "sample sizes");
            VerifySampleListLength(trackFragmentRunBox.SampleDurations, sampleCount, "sample durations");
            VerifySampleListLength(trackFragmentRunBox.SampleFlags, sampleCount, "sample flags");
            VerifySampleListLength(trackFragmentRunBox.SampleCompositionTimeOffsets, sampleCount, "sample composition time offsets");

            // The run's data offset is relative to the base data offset, or to the movie fragment
            // position when the header gives none; subtracting the media data position gives an
            // index into mediaDataSpan.
            uint offset = (uint)(GetDataOffset() - mediaDataPosition);
            var samples = new List<SampleData>();

            for (var i = 0; i < sampleCount; i++)
            {
                bool isSyncPoint = IsSyncPoint(i, trackFragmentRunBox.SampleFlags);
                uint sampleSize = GetSampleSize(i);
                uint sampleTicksOffset = GetSampleTicksOffset(ticksOffset, i);

                var mediaFrameSpan = this.mediaDataSpan.Slice(offset, sampleSize);
                // Each sliced frame goes through the supplied converter before being stored, so
                // the caller decides the frame's final byte form.
                var mediaFrame = this.accessUnitPrefixConverter(mediaFrameSpan);

                samples.Add(new SampleData(isSyncPoint, sampleTicksOffset, mediaFrame));

                uint sampleDuration = this.GetSampleDuration(i);
                ticksOffset += sampleDuration;
                offset += sampleSize;
            }

            return samples;
        }

        /// <summary>
        /// A null list passes because defaults fill in; a list longer than sampleCount passes and
        /// its extra entries are ignored.
        /// </summary>
        private static void VerifySampleListLength<T>(IReadOnlyCollection<T> values, long sampleCount, string name)
        {
            if (values != null && values.Count < sampleCount)
            {
                throw new MediaException($"Too few {name} in TrackFragmentRunBox.");
            }
        }

        private static TrackFragmentRunBox GetTrackFragmentRunBox(TrackFragmentBox trackFragmentBox)
        {
            if (trackFragmentBox.TrackFragmentRunBox == null)
            {
                throw new MediaException("Missing TrackFragmentRunBox.");
            }

            return trackFragmentBox.TrackFragmentRunBox;
        }

        private void VerifySampleSizesPresent()
        {
            // Throws only when no level supplies sizes at all.
            if (
                this.trackFragmentRunBox.SampleSizes == null &&
                !this.trackFragmentHeaderBox.DefaultSampleSize.HasValue &&
                this.trackExtendsBox?.DefaultSampleSize is null)
            {
                throw new MediaException("Missing sample sizes.");
            }
        }

        private void VerifySampleDurationsPresent()
        {
            if (
                this.trackFragmentRunBox.SampleDurations == null &&
                !this.trackFragmentHeaderBox.DefaultSampleDuration.HasValue &&
                this.trackExtendsBox?.DefaultSampleDuration is null)
            {
                throw new MediaException("Missing sample durations.");
            }
        }

        private ulong GetDataOffset()
        {
            ulong baseDataOffset = this.trackFragmentHeaderBox.BaseDataOffset ?? this.movieFragmentPosition;

            if (this.trackFragmentRunBox.DataOffset != null)
            {
                return baseDataOffset + (ulong)this.trackFragmentRunBox.DataOffset.Value;
            }

            // A run without its own data offset is rejected rather than assumed to start at the
            // base offset.
            throw new MediaException("Missing TrackFragmentRunBox.DataOffset");
        }

        private SampleFlags GetSampleFlags(int sampleIndex, IReadOnlyList<SampleFlags> sampleFlagsCollection)
        {
            if (sampleFlagsCollection != null)
            {
                return sampleFlagsCollection[sampleIndex];
            }

            // The first-sample override applies only when the run has no per-sample flags list.
            if (sampleIndex == 0 && this.trackFragmentRunBox.FirstSampleFlags.HasValue)
            {
                return (SampleFlags)this.trackFragmentRunBox.FirstSampleFlags;
            }

            // With no flags at any level, SampleFlags.None is used, so the sample counts as a sync
            // point.
            return this.trackFragmentHeaderBox.DefaultSampleFlags ??
                this.trackExtendsBox?.DefaultSampleFlags ??
                SampleFlags.None;
        }

        private bool IsSyncPoint(int sampleIndex, IReadOnlyList<SampleFlags> sampleFlagsCollection)
        {
            SampleFlags sampleFlags = this.GetSampleFlags(sampleIndex, sampleFlagsCollection);
            return !sampleFlags.HasFlag(SampleFlags.IsDifferenceSample);
        }

        private uint GetSampleTicksOffset(uint ticksOffset, int sampleIndex)
        {
            // Without composition offsets the presentation time equals the decode time.
            if (this.trackFragmentRunBox.SampleCompositionTimeOffsets == null)
            {
                return ticksOffset;
            }

            return ticksOffset + this.trackFragmentRunBox.SampleCompositionTimeOffsets[sampleIndex];
        }

        private uint GetSampleDuration(int sampleIndex)
        {
            // VerifySampleDurationsPresent has already thrown unless one of these three sources
            // exists, so trackExtendsBox is reached only when it is present.
            return this.trackFragmentRunBox.SampleDurations?[sampleIndex] ??
                this.trackFragmentHeaderBox.DefaultSampleDuration ??
                this.trackExtendsBox.DefaultSampleDuration;
        }

        private uint GetSampleSize(int index)
        {
            // Falls back to the header default, then the track extends default.
            // VerifySampleSizesPresent has already made sure one of them exists.
            return this.trackFragmentRunBox.SampleSizes?[index] ?? 
                this.trackFragmentHeaderBox.DefaultSampleSize ??
                this.trackExtendsBox.DefaultSampleSize;
        }
    }
}
