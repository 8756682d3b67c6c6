/*
 * Represents one run of the time-to-sample table, in which SampleCount consecutive samples share
 * SampleDelta; Size is 8 for the two 32-bit values.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    public class TimeToSampleEntry {
        public static readonly ulong Size = 8;

        public TimeToSampleEntry(uint sampleCount, uint sampleDelta) {
            SampleCount = sampleCount;
            SampleDelta = sampleDelta;
        }

        public uint SampleCount { get; set; }
        public uint SampleDelta { get; set; }
    }
}
