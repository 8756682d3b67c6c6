/*
 * Answers per-sample questions about one track, such as decoding time, sync status and data
 * location, from the sample tables under a media box. The first public call parses positions, time
 * offsets, deltas and dependencies through SampleParser and caches them. Sample bytes come either
 * from a slice of an in-memory media data box or, when none is given, from a callback that
 * receives the absolute offset. GetDecodingTime does not advance the running time; only the
 * PreviousDecodingTime setter does.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Reads information about samples from <see cref="MediaBox"/>
    /// </summary>
    /// <remarks>
    /// MPEG-4 Part 14 section 8.6 and 8.7 describe how sample information is described in the presentation.
    /// </remarks>
    internal class SampleInformationReader
    {
        /// <summary>
        /// Epoch from which the media header's creation time is counted, in seconds.
        /// </summary>
        private static readonly DateTime BaseTime = DateTime.SpecifyKind(new DateTime(1904, 1, 1), DateTimeKind.Utc);

        private readonly ProvideExactDataSpan provideData;

        private DateTime previousDecodingTime;

        private bool hasBeenInitialized;

        public SampleInformationReader(MediaBox mediaBox, MediaDataBox mediaDataBox, ProvideExactDataSpan provideData)
        {
            Parameter.RequiresNotNull(mediaBox);
            // At least one data source is needed, and when both are present the media data box is
            // used.
            Parameter.Requires(mediaDataBox != null || provideData != null);
            this.MediaBox = mediaBox;
            this.MediaDataBox = mediaDataBox;
            this.provideData = provideData;
        }

        /// <summary>
        /// Gets or sets the decoding time of the previous sample.
        /// </summary>
        /// <value>
        /// The previous decoding time.
        /// </value>
        public DateTime PreviousDecodingTime
        {
            get
            {
                return this.previousDecodingTime;
            }

            set
            {
                // Rejects a time earlier than the stored one, so decoding times never move
                // backwards; an equal time is accepted.
                if (value < this.previousDecodingTime)
                {
                    throw new MediaException(
                        "New media frame timestamp: {0}  is before previous one: {1}", 
                        value.ToString("o", CultureInfo.InvariantCulture), 
                        this.previousDecodingTime.ToString("o", CultureInfo.InvariantCulture));
                }

                this.previousDecodingTime = value;
            }
        }

        protected MediaBox MediaBox { get; }

        protected IReadOnlyList<uint> SampleTimeOffsets { get; private set; }

        protected IReadOnlyList<int> SampleDependencies { get; private set; }

        private MediaDataBox MediaDataBox { get; }

        private IReadOnlyList<ulong> SampleDataPositions { get; set; }

        private IReadOnlyList<uint> SampleDeltas { get; set; }

        public int GetSampleCount()
        {
            this.InitializeIfUninitialized();

            // The sample count is the length of the delta table.
            return this.SampleDeltas.Count;
        }

        public DateTime GetDecodingTime(int sampleIndex)
        {
            this.InitializeIfUninitialized();

            var timeScale = this.MediaBox.MediaHeaderBox.Timescale;

            // Adds this sample's delta to the stored previous time without updating it. For
            // example, a delta of 3000 at timescale 90000 adds about 0.0333 s.
            return GetDecodingTime(this.GetSampleDelta(sampleIndex), timeScale, this.previousDecodingTime);
        }

        public bool IsSyncPoint(int sampleIndex)
        {
            this.InitializeIfUninitialized();

            // Sync sample numbers count from 1, so index 0 is looked up as 1.
            return this.MediaBox.MediaInformationBox.SampleTableBox.SyncSampleBox.SyncSampleNumbers.Contains((uint)(sampleIndex + 1));
        }

        public virtual DataSpan GetMediaFrameDataSpan(int sampleIndex)
        {
            this.InitializeIfUninitialized();

            var sampleSize = this.GetSampleSize(sampleIndex);

            if (this.MediaDataBox != null)
            {
                var mediaDataSpan = this.MediaDataBox.MediaDataSpan;
                var mediaDataBoxOffset = this.MediaDataBox.BeginPosition;

                // calculate location of sample in relation to MediaDataBox
                var offset = this.SampleDataPositions[sampleIndex] - mediaDataBoxOffset;

                return mediaDataSpan.Slice((uint)offset, sampleSize);
            }

            var sampleOffset = this.SampleDataPositions[sampleIndex];
            // Without a media data box, the absolute position goes straight to the callback.
            return this.provideData(sampleOffset, sampleSize);
        }

        protected void InitializeIfUninitialized()
        {
            if (!this.hasBeenInitialized)
            {
                this.Initialize();
            }
        }

        private static DateTime GetDecodingTime(uint sampleDelta, uint sampleTimeScale, DateTime previousEncodingTime)
        {
            return previousEncodingTime.AddSeconds((double)sampleDelta / sampleTimeScale);
        }

        private uint GetSampleDelta(int sampleIndex)
        {
            // An index past the table throws a MediaException rather than an index error.
            if (sampleIndex < this.SampleDeltas.Count)
            {
                return this.SampleDeltas[sampleIndex];
            }

            throw new MediaException(
                $"Could not get the time to sample delta for sample at sampleIndex {sampleIndex}");
        }

        private void Initialize()
        {
            if (this.hasBeenInitialized)
            {
                throw new MediaException($"{this.GetType().Name} has already been initialized");
            }

            // The running time starts at the track's creation time, counted in seconds from 1904.
            this.previousDecodingTime = BaseTime.AddSeconds(this.MediaBox.MediaHeaderBox.CreationTime);
            this.SampleDataPositions = SampleParser.GetPositions(this.MediaBox);
            this.SampleTimeOffsets = SampleParser.GetTimeOffsets(this.MediaBox);
            this.SampleDeltas = SampleParser.GetSampleDeltas(this.MediaBox);
            this.SampleDependencies = SampleParser.GetSampleDependencies(this.MediaBox);
            this.hasBeenInitialized = true;
        }

        private uint GetSampleSize(int sampleIndex)
        {
            var sampleTableBox = this.MediaBox.MediaInformationBox.SampleTableBox;
            var sampleSizeBox = sampleTableBox.SampleSizeBox;

            // Size of sample, prefer DefaultSampleSize if it has been specified in bytes
            uint sampleSize;
            // A nonzero default size applies to every sample, while zero means that sizes come
            // from the per-sample list.
            if (sampleSizeBox.DefaultSampleSize != 0)
            {
                sampleSize = sampleSizeBox.DefaultSampleSize;
            }
            else
            {
                sampleSize = sampleTableBox.SampleSizeBox.EntrySizes[sampleIndex];
            }

            return sampleSize;
        }
    }
}
