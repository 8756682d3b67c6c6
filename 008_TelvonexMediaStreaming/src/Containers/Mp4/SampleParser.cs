/*
 * Flattens the sample table of a media box into per-sample lists: file positions, decoding time
 * deltas, composition offsets and dependency values. For positions, the sample-to-chunk runs give
 * each run's chunk span and samples per chunk, the chunk offsets give each chunk's start, and the
 * sample sizes give the step between samples. The run-length time tables are expanded so that the
 * nth element belongs to the nth sample.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Containers.Mp4 {
    internal static class SampleParser {
        public static IReadOnlyList<ulong> GetPositions(MediaBox mediaBox) {
            Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));

            var result = new List<ulong>();

            var table = mediaBox.MediaInformationBox.SampleTableBox;
            var sizes = table.SampleSizeBox.EntrySizes;
            var chunkRuns = table.SampleToChunkBox.SampleToChunkEntries;
            IReadOnlyList<ulong> chunkOffsets = table.ChunkOffsetBox.ChunkOffsetValues.ToArray();
            var totalNumberOfChunks = chunkOffsets.Count;

            // For each chunk run.
            var sampleIndex = 0;
            // Chunks are taken from the offset list in order, so the runs are assumed to start at
            // chunk 1 and to follow each other without gaps.
            var currentGlobalChunk = 0;
            for (var runIndex = 0; runIndex < chunkRuns.Count; runIndex++) {
                var chunkRun = chunkRuns[runIndex];

                var chunksInRun = GetChunksInRun(chunkRuns, runIndex, totalNumberOfChunks);
                // A run that would reach past the remaining chunk offsets, or that has a negative
                // length, throws instead of indexing beyond the offset list.
                if (chunksInRun < 0 || chunksInRun > totalNumberOfChunks - currentGlobalChunk) {
                    throw new MediaException("Invalid number of chunks in run: {0}", chunksInRun);
                }

                // For each chunk.
                for (int chunkInRun = 0; chunkInRun < chunksInRun; chunkInRun++) {
                    var globalChunkIndex = currentGlobalChunk;

                    var currentPosition = chunkOffsets[globalChunkIndex];
                    for (var sampleInChunk = 0; sampleInChunk < chunkRun.SamplesPerChunk; sampleInChunk++) {
                        if (sizes != null && sampleIndex >= sizes.Count) {
                            throw new MediaException("Sample index out of range: {0}", sampleIndex);
                        }
                        result.Add(currentPosition);
                        // With no per-sample size list, every sample advances by the default size.
                        // For example, a chunk at 1000 with three 200-byte samples yields
                        // positions 1000, 1200 and 1400.
                        currentPosition += sizes?[sampleIndex] ?? table.SampleSizeBox.DefaultSampleSize;
                        sampleIndex++;
                    }
                    currentGlobalChunk++;
                }
            }

            return result;
        }

        public static IReadOnlyList<uint> GetSampleDeltas(MediaBox mediaBox) {
            Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));

            var result = new List<uint>();

            var timeToSampleBox = mediaBox.MediaInformationBox.SampleTableBox.TimeToSampleBox;
            
            foreach (var entry in timeToSampleBox.TimeToSampleEntries) {
                // Each entry repeats its delta SampleCount times, so entries (3, 512) and (1,
                // 1024) give 512, 512, 512, 1024.
                for (var i = 0UL; i < entry.SampleCount; i++) {
                    result.Add(entry.SampleDelta);
                }
            }

            return result;
        }

        public static IReadOnlyList<int> GetSampleDependencies(MediaBox mediaBox) {
            var independentAndDisposableSampleBox = mediaBox.MediaInformationBox.SampleTableBox.IndependentAndDisposableSamplesBox;
            // A table with no such box yields an empty list rather than null.
            return independentAndDisposableSampleBox?.SampleDependencies ?? new List<int>();
        }

        public static IReadOnlyList<uint> GetTimeOffsets(MediaBox mediaBox) {
            Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));
            
            var result = new List<uint>();
            var entries = mediaBox.MediaInformationBox.SampleTableBox.CompositionTimeToSampleBox?.CompositionOffsetEntries;
            // Without a composition offset box the result is empty, not one zero per sample.
            if (entries == null) {
                return result;
            }
            foreach (var entry in entries) {
                for (var i = 0UL; i < entry.SampleCount; i++) {
                    result.Add((uint)entry.SampleOffset);
                }
            }

            return result;
        }

        private static int GetChunksInRun(IReadOnlyList<SampleToChunkEntry> chunkRuns, int index, int totalNumberOfChunks) {
            var runInfo = chunkRuns[index];

            // Check if last run.
            if (runInfo == chunkRuns.Last()) {
                // FirstChunk is 1-based. With runs starting at chunks 1 and 3 and five chunk
                // offsets, the first run covers 3 - 1 = 2 chunks and the last run covers 5 - 3 + 1
                // = 3 chunks.
                return (int)(totalNumberOfChunks - runInfo.FirstChunk) + 1;
            }
            else {
                return (int)(chunkRuns[index + 1].FirstChunk - runInfo.FirstChunk);
            }
        }
    }
}
