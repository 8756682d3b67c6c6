/*
 * Holds parsed samples together with their media format and timescale, and turns them into media
 * frames timed from a given base time.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    internal class SampleDataCollection
    {
        public SampleDataCollection(IEnumerable<SampleData> samples, uint endTicksOffset, MajorFormat majorFormat, uint timescale)
        {
            this.Samples = samples;
            this.EndTicksOffset = endTicksOffset;
            this.MajorFormat = majorFormat;
            this.Timescale = timescale;
        }

        public IEnumerable<SampleData> Samples { get; }

        public uint EndTicksOffset { get; }

        public MajorFormat MajorFormat { get; }

        public uint Timescale { get; }

        public IEnumerable<MediaFrame> ToMediaFrames(DateTime baseTime)
        {
            // The projection is lazy, so each enumeration rebuilds the frames from Samples.
            return this.Samples.Select(data => this.ToMediaFrame(data, baseTime));
        }

        private MediaFrame ToMediaFrame(SampleData sampleData, DateTime baseTime)
        {
            // Every frame gets false as its third argument. Only the sync flag, the start time and
            // the data come from the sample itself.
            return new MediaFrame(
                this.MajorFormat,
                sampleData.IsSyncPoint,
                false,
                this.GetStartTime(baseTime, sampleData),
                sampleData.Data);
        }

        private DateTime GetStartTime(DateTime baseTime, SampleData sampleData)
        {
            var sampleTimeOffset = this.GetTimeOffset(sampleData);
            return baseTime + sampleTimeOffset;
        }

        private TimeSpan GetTimeOffset(SampleData sampleData)
        {
            // Converts sample ticks to seconds and then to TimeSpan ticks, rounded to the nearest
            // tick. For example, 45000 at timescale 90000 is 0.5 s, or 5,000,000 ticks.
            return TimeSpan.FromTicks((long)Math.Round((double)sampleData.TicksOffset / this.Timescale * TimeSpan.TicksPerSecond));
        }
    }
}
