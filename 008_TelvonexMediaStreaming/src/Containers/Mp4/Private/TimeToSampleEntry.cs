/*
 * One run in the time-to-sample table: SampleCount consecutive samples, each lasting SampleDelta
 * time-scale units; Size is the 8-byte serialized length.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal class TimeToSampleEntry
    {
        public TimeToSampleEntry(uint sampleCount, uint sampleDelta)
        {
            SampleCount = sampleCount;
            SampleDelta = sampleDelta;
        }

        public uint SampleCount { get; set; }

        public uint SampleDelta { get; set; }

        public static readonly ulong Size = 8; // sizeof(uint) x 2
    }
}
