/*
 * Holds one row of the sample-to-chunk table: from chunk FirstChunk onward, each chunk holds
 * SamplesPerChunk samples with description SampleDescriptionIndex; Size is the 12-byte serialized
 * row.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    internal class SampleToChunkEntry
    {
        public SampleToChunkEntry(uint firstChunk, uint samplesPerChunk, uint sampleDescriptionIndex)
        {
            FirstChunk = firstChunk;
            SamplesPerChunk = samplesPerChunk;
            SampleDescriptionIndex = sampleDescriptionIndex;
        }

        public uint FirstChunk { get; }

        public uint SamplesPerChunk { get; }

        public uint SampleDescriptionIndex { get; }

        public static readonly ulong Size = 12; // sizeof(uint) * 3
    }
}
