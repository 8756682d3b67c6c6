/*
 * Builds an empty sample table around the given sample entries. The chunk run list and the chunk
 * offset list are null, the sample size is zero with no per-sample sizes, and the three trailing
 * optional boxes are left null.
 */
using System.Collections.Generic;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal static class SampleTableBoxFactory {
        public static SampleTableBox CreateSampleTableBox(IReadOnlyList<SampleEntry> sampleEntries) {
            var chunkSmallOffsetValues = (IReadOnlyList<uint>)null;
            var chunkRuns = (IReadOnlyList<SampleToChunkEntry>)null;
            var sampleSize = (uint)0;
            var entrySizes = (IReadOnlyList<uint>)new uint[0];

            return new SampleTableBox(
                new SampleDescriptionBox(sampleEntries),
                new TimeToSampleBox(),
                new SampleToChunkBox(chunkRuns),
                new ChunkSmallOffsetBox(chunkSmallOffsetValues),
                new SampleSizeBox(sampleSize, entrySizes),
                null,
                null,
                null);
        }
    }
}
