/*
 * Holds the per-track sample tables shared by the audio and video readers and answers per-sample
 * questions about size, decoding time and sync points. Public entry points call
 * InitializeIfUninitialized, which parses positions, composition time offsets, decoding deltas and
 * dependency values from the media box once. Decoding times are computed relative to
 * PreviousDecodingTime, which starts at the track's creation time and is advanced by the caller.
 * Its setter rejects any step backwards, so callers must supply timestamps in decoding order.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.Core.Contracts;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    internal abstract class SampleInformationReaderBase
    {
        // WallClock time 1.1.1904 in UTC, assumed by all media players as NTP time 0.
        private static readonly DateTime BaseTime = DateTime.SpecifyKind(new DateTime(1904, 1, 1), DateTimeKind.Utc);
        /// <summary>
        /// Running timestamp of the last sample. It holds default(DateTime) until Initialize seeds
        /// it from the creation time.
        /// </summary>
        private DateTime previousDecodingTime;
        private bool hasBeenInitialized = false;

        protected SampleInformationReaderBase(MediaBox mediaBox, MediaDataBox mediaDataBox)
        {
            Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));
            Parameter.RequiresNotNull(mediaDataBox, nameof(mediaDataBox));

            this.MediaBox = mediaBox;
            this.MediaDataBox = mediaDataBox;
        }

        /// <summary>
        /// Callers advance this after each GetDecodingTime call. Equal values pass the check, so a
        /// sample with a zero delta is accepted.
        /// </summary>
        public DateTime PreviousDecodingTime
        {
            get
            {
                return this.previousDecodingTime;
            }

            set
            {
                if (value < this.previousDecodingTime)
                {
                    var message = $"New media frame timestamp: {value.ToString("o", CultureInfo.InvariantCulture)}" +
                                  $"  is before previous one: {this.previousDecodingTime.ToString("o", CultureInfo.InvariantCulture)}";
                    throw new MediaException(message);
                }

                this.previousDecodingTime = value;
            }
        }

        protected MediaBox MediaBox { get; }

        protected MediaDataBox MediaDataBox { get; }

        /// <summary>
        /// Absolute file positions, indexed from zero by sample. The derived readers subtract
        /// MediaDataBox.BeginPosition from them.
        /// </summary>
        protected IReadOnlyList<ulong> SampleDataPositions { get; private set; }

        /// <summary>
        /// Refernece: ISO/IEC 14496-12:2012, 8.8.8
        /// </summary>
        protected IReadOnlyList<uint> SampleTimeOffsets { get; private set; }

        /// <summary>
        /// Holds one decoding delta per sample, and its count is what GetSampleCount reports.
        /// </summary>
        protected IReadOnlyList<uint> SampleDeltas { get; private set; }

        protected IReadOnlyList<int> SampleDependencies { get; private set; }

        public int GetSampleCount()
        {
            this.InitializeIfUninitialized();
            return this.SampleDeltas.Count;
        }

        /// <summary>
        /// This does not advance PreviousDecodingTime. For example, with timescale 48000, delta
        /// 1024 and previous time T, the result is T plus about 0.0213 seconds.
        /// </summary>
        public DateTime GetDecodingTime(int sampleIndex)
        {
            this.InitializeIfUninitialized();

            uint timeScale = this.MediaBox.MediaHeaderBox.Timescale;

            return GetDecodingTime(
                sampleDelta: this.GetSampleDelta(sampleIndex),
                sampleTimeScale: timeScale,
                previousEncodingTime: this.previousDecodingTime);
        }

        /// <summary>
        /// Reference: ISO/IEC 14496-12:2012, 8.30.2 (sample sync pont order: 8.20.3)
        /// </summary>
        public bool IsSyncPoint(int sampleIndex)
        {
            this.InitializeIfUninitialized();
            // Sync sample numbers in the table are 1-based, hence the +1 on the zero-based index.
            return this.MediaBox.MediaInformationBox.SampleTableBox.SyncSampleBox.SyncSampleNumbers.Contains((uint)(sampleIndex + 1));
        }

        /// <summary>
        /// Reference: ISO/IEC 14496-12:2012, 8.20.3
        /// </summary>
        protected uint GetSampleSize(int sampleIndex)
        {
            SampleTableBox sampleTableBox = this.MediaBox.MediaInformationBox.SampleTableBox;
            SampleSizeBox sizeBox = sampleTableBox.SampleSizeBox;
            uint sampleSize;

            // A nonzero default size means every sample has that size, so the per-entry table is
            // not consulted.
            if (sizeBox.DefaultSampleSize != 0)
            {
                sampleSize = sizeBox.DefaultSampleSize;
            }
            else
            {
                sampleSize = sampleTableBox.SampleSizeBox.EntrySizes[sampleIndex];
            }

            return sampleSize;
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
            // The delta is in timescale units, and dividing by the timescale converts it to
            // seconds.
            return previousEncodingTime.AddSeconds((double)sampleDelta / sampleTimeScale);
        }

        private uint GetSampleDelta(int sampleIndex)
        {
            // Only the upper bound is checked here. An index past the end becomes a MediaException
            // rather than an indexer exception.
            if (sampleIndex < this.SampleDeltas.Count)
            {
                return this.SampleDeltas[sampleIndex];
            }

            throw new MediaException($"Could not get the time to sample delta for sample at sampleIndex {sampleIndex}");
        }

        private void Initialize()
        {
            // Guards against a second parse, which would reseed PreviousDecodingTime and discard
            // the timestamps callers have already advanced.
            if (this.hasBeenInitialized)
            {
                throw new MediaException(GetType().Name + " has already been initialized");
            }

            // CreationTime counts seconds from BaseTime, so a value of 86400 seeds the clock one
            // day after BaseTime.
            this.previousDecodingTime = BaseTime.AddSeconds(this.MediaBox.MediaHeaderBox.CreationTime);
            this.SampleDataPositions = SampleParser.GetPositions(this.MediaBox);
            this.SampleTimeOffsets = SampleParser.GetTimeOffsets(this.MediaBox);
            this.SampleDeltas = SampleParser.GetSampleDeltas(this.MediaBox);
            this.SampleDependencies = SampleParser.GetSampleDependencies(this.MediaBox);

            // Set last, so that a parse failure above leaves the reader uninitialized and the next
            // call tries the parse again.
            this.hasBeenInitialized = true;
        }
    }
}
