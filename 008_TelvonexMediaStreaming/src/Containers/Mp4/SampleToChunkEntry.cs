/*
 * Represents one run of the sample-to-chunk table. Size is 12 because the entry holds three 32-bit
 * values, and SampleParser treats FirstChunk as 1-based.
 */
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    public class SampleToChunkEntry {
        public static readonly ulong Size = 12;

        public SampleToChunkEntry(uint firstChunk, uint samplesPerChunk, uint sampleDescriptionIndex) {
            FirstChunk = firstChunk;
            SamplesPerChunk = samplesPerChunk;
            SampleDescriptionIndex = sampleDescriptionIndex;
        }

        public uint FirstChunk { get; }
        public uint SamplesPerChunk { get; }
        public uint SampleDescriptionIndex { get; }
    }
}
