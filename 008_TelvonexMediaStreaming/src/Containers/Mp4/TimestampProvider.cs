/*
 * Expresses frame times in timescale units, counted from the first frame seen. SetFirstTimestamp
 * must be called before the other methods, which assert that it has been. Durations are measured
 * against a running end position kept across calls, so consecutive batches of frames continue one
 * timeline.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System;
    using System.Collections.Generic;
    using Telvonex.Core.Contracts;

    internal class TimestampProvider
    {
        private readonly uint timeScale;
        private readonly uint defaultSampleDuration;
        /// <summary>
        /// Set only by the first call to SetFirstTimestamp.
        /// </summary>
        private DateTime? timeOfFirstFrame;

        public TimestampProvider(uint timeScale, uint defaultSampleDuration)
        {
            this.timeScale = timeScale;
            this.defaultSampleDuration = defaultSampleDuration;
        }

        /// <summary>
        /// End of the last computed duration in timescale units, where null counts as 0.
        /// </summary>
        private ulong? lastTicksEnd;

        public void SetFirstTimestamp(DateTime mediaTime)
        {
            if (!this.timeOfFirstFrame.HasValue)
            {
                this.timeOfFirstFrame = mediaTime;
            }
        }

        public uint GetTimeFromStart(MediaFrame mediaFrame)
        {
            Asserter.Requires(this.timeOfFirstFrame.HasValue);
            TimeSpan timeFromStart = mediaFrame.StartTime - this.timeOfFirstFrame.Value;
            // Seconds times timescale, truncated to a whole number. For example, 0.5 s at 90000
            // gives 45000.
            return (uint)(timeFromStart.TotalSeconds * this.timeScale);
        }

        public IReadOnlyList<uint> GetFrameDurations(IReadOnlyList<MediaFrame> mediaFrames, DateTime? nextFrameTime)
            => GetFrameDurations(mediaFrames.Select(frame => frame.StartTime).ToList(), nextFrameTime);

        /// <summary>
        /// The same from the frames' start times.
        /// </summary>
        public IReadOnlyList<uint> GetFrameDurations(IReadOnlyList<DateTime> frameStartTimes, DateTime? nextFrameTime)
        {
            Asserter.Requires(this.timeOfFirstFrame.HasValue);
            var firstFrameTime = this.timeOfFirstFrame.Value;
            var durations = new uint[frameStartTimes.Count];

            // Each frame lasts until the next one starts, so frame i takes its duration from the
            // start time of frame i + 1; the list needs at least one time.
            for (var i = 0; i < frameStartTimes.Count - 1; i++)
            {
                durations[i] = this.CalculateFrameDuration(frameStartTimes[i + 1], firstFrameTime);
            }

            if (nextFrameTime.HasValue)
            {
                durations[frameStartTimes.Count - 1] = this.CalculateFrameDuration(nextFrameTime.Value, firstFrameTime);
            }
            else
            {
                // The default duration does not move lastTicksEnd.
                durations[frameStartTimes.Count - 1] = this.defaultSampleDuration;
            }

            return durations;
        }

        private uint CalculateFrameDuration(DateTime startTimeOfNextFrame, DateTime startTimeOfFirstFrameInContainer)
        {
            // The end is kept at least one past the previous end, so each duration is at least 1
            // and the timeline never moves back.
            var endTicks = Math.Max(this.lastTicksEnd.GetValueOrDefault() + 1, this.GetTicks(startTimeOfNextFrame - startTimeOfFirstFrameInContainer));
            // Example: a previous end of 3000 and a next frame at 6000 give 3000, while a next
            // frame at 2990 gives an end of 3001 and a duration of 1.
            var duration = endTicks - this.lastTicksEnd.GetValueOrDefault();
            this.lastTicksEnd = endTicks;

            return (uint)duration;
        }

        private ulong GetTicks(TimeSpan timeOffset)
        {
            ulong timeOffsetInTicks = Mp4Service.ScaleTime(timeOffset, this.timeScale);
            return timeOffsetInTicks;
        }
    }
}
