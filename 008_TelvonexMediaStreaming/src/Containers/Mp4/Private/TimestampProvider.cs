/*
 * Converts frame times into time-scale units measured from the first frame, and derives per-frame
 * durations. SetFirstTimestamp must run before the other public methods, which assert it; only its
 * first call counts. Durations come from a running end tick kept across calls, so batches must be
 * passed in time order.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal class TimestampProvider
    {
        private readonly uint timeScale;
        private readonly uint defaultSampleDuration;

        private DateTime? timeOfFirstFrame;
        private ulong? lastTicksEnd;

        public TimestampProvider(uint timeScale, uint defaultSampleDuration)
        {
            this.timeScale = timeScale;
            this.defaultSampleDuration = defaultSampleDuration;
        }

        public void SetFirstTimestamp(DateTime mediaTime)
        {
            if (!timeOfFirstFrame.HasValue)
            {
                timeOfFirstFrame = mediaTime;
            }
        }

        // Not accurate when used for video key frames due to key frames not always appearing at uniform interval. where some might use events for encoding.          
        public uint GetTimeFromStart(MediaFrame mediaFrame)
        {
            Asserter.Requires(timeOfFirstFrame.HasValue);
            var delta = mediaFrame.StartTime - timeOfFirstFrame!.Value;
            // Seconds are scaled and truncated: with a time scale of 90000, a frame 0.5 s after
            // the first gives 45000.
            return (uint)(delta.TotalSeconds * timeScale);
        }

        public IReadOnlyList<uint> GetFrameDurations(IReadOnlyList<DateTime> decodeTimes, DateTime? nextFrameTime)
        {
            Asserter.Requires(timeOfFirstFrame.HasValue);
            var firstFrameStartTime = timeOfFirstFrame!.Value;

            uint[] frameDurations = new uint[decodeTimes.Count];

            // Each frame lasts until the next one starts. The last frame uses nextFrameTime when
            // known; otherwise it gets the default duration, which leaves the running end
            // unchanged. decodeTimes needs at least one entry, because the last slot is always
            // written.
            for (int i = 0; i < decodeTimes.Count - 1; i++)
            {
                frameDurations[i] = CalculateFrameDuration(decodeTimes[i + 1], firstFrameStartTime);
            }

            if (nextFrameTime.HasValue)
            {
                frameDurations[^1] = CalculateFrameDuration(nextFrameTime.Value, firstFrameStartTime);
            }
            else
            {
                frameDurations[^1] = defaultSampleDuration;
            }

            return frameDurations;
        }

        private uint CalculateFrameDuration(DateTime startTimeOfNextFrame, DateTime startTimeOfFirstFrameInContainer)
        {
            ulong previousTickEnd = lastTicksEnd ?? 0;
            // Ends never repeat or go backwards, so each duration is at least 1. Example at scale
            // 1000: a next frame at 40 ms gives end 40 and duration 40; another at 40 ms gives end
            // 41 and duration 1.
            ulong currentFrameTicksEnd = Math.Max(previousTickEnd + 1, GetTicks(startTimeOfNextFrame - startTimeOfFirstFrameInContainer));

            lastTicksEnd = currentFrameTicksEnd;

            return (uint)(currentFrameTicksEnd - previousTickEnd);
        }

        private ulong GetTicks(TimeSpan timeOffset)
        {
            return (ulong)Mp4Service.ScaleTime(timeOffset, timeScale);
        }
    }
}
