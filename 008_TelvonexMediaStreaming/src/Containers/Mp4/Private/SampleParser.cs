/*
 * Expands the compact sample tables of a media box into flat per-sample lists indexed by
 * zero-based sample index. Positions come from walking the chunk runs, chunk offsets and sample
 * sizes together. Durations and composition offsets come from expanding run-length entries, and
 * dependencies are returned as stored.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Utility class for parsing a MediaBox object.
/// </summary>
internal static class SampleParser
{
    public static IReadOnlyList<ulong> GetPositions(MediaBox mediaBox)
    {
        Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));

        var result = new List<ulong>();

        var sampleTable = mediaBox.MediaInformationBox.SampleTableBox;
        var sampleEntrySizes = sampleTable.SampleSizeBox.EntrySizes;
        var sampleToChunkEntries = sampleTable.SampleToChunkBox.SampleToChunkEntries;
        var chunkOffsetValues = sampleTable.ChunkOffsetBox.ChunkOffsetValues.ToArray();
        var totalChunks = chunkOffsetValues.Length;

        var sampleEntryIndex = 0;
        var chunkIndex = 0;
        var count = sampleToChunkEntries.Count;
        // Each sample-to-chunk entry describes a run of consecutive chunks with the same samples
        // per chunk, and samples are numbered in run, chunk and sample order. For example, one run
        // starting at chunk 1 with 2 samples per chunk, chunk offsets 1000 and 5000, and sizes
        // 100, 200, 300 and 400 gives positions 1000, 1100, 5000 and 5300.
        for (var runIndex = 0; runIndex < count; runIndex++)
        {
            var chunkRun = sampleToChunkEntries[runIndex];
            var chunksInRunCount = GetChunksInRun(sampleToChunkEntries, runIndex, totalChunks);

            for (var chunkInRun = 0; chunkInRun < chunksInRunCount; chunkInRun++)
            {
                var sampleOffset = chunkOffsetValues[chunkIndex];
                for (var j = 0; j < chunkRun.SamplesPerChunk; j++)
                {
                    result.Add(sampleOffset);
                    // Each following sample in a chunk starts right after the one before it. Its
                    // size comes from the entry size list when that list is present, otherwise
                    // from the default size.
                    sampleOffset += sampleEntrySizes != null
                        ? (ulong)sampleEntrySizes[sampleEntryIndex]
                        : (ulong)sampleTable.SampleSizeBox.DefaultSampleSize;
                    sampleEntryIndex++;
                }

                chunkIndex++;
            }
        }

        return result;
    }

    public static IReadOnlyList<uint> GetSampleDeltas(MediaBox mediaBox)
    {
        Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));

        var sampleDeltas = new List<uint>();
        var timeToSampleEntries = mediaBox.MediaInformationBox.SampleTableBox.TimeToSampleBox.TimeToSampleEntries;
        foreach (var timeToSampleEntry in timeToSampleEntries)
        {
            // Run-length expansion: an entry of 3 samples with delta 1000 adds 1000 three times.
            for (uint i = 0; i < timeToSampleEntry.SampleCount; i++)
            {
                sampleDeltas.Add(timeToSampleEntry.SampleDelta);
            }
        }

        return sampleDeltas;
    }

    public static IReadOnlyList<int> GetSampleDependencies(MediaBox mediaBox)
    {
        // A missing dependency box yields an empty list.
        return mediaBox.MediaInformationBox.SampleTableBox.IndependentAndDisposableSamplesBox?.SampleDependencies ?? new List<int>();
    }

    public static IReadOnlyList<long> GetTimeOffsets(MediaBox mediaBox)
    {
        Parameter.RequiresNotNull(mediaBox, nameof(mediaBox));

        var sampleTimeOffsets = new List<long>();
        var compositionOffsetEntries = mediaBox.MediaInformationBox.SampleTableBox.CompositionTimeToSampleBox?.CompositionOffsetEntries;
        // Without a composition time box the list is empty, not filled with zeros.
        if (compositionOffsetEntries == null)
        {
            return sampleTimeOffsets;
        }

        foreach (var compositionOffsetEntry in compositionOffsetEntries)
        {
            for (uint i = 0; i < compositionOffsetEntry.SampleCount; i++)
            {
                sampleTimeOffsets.Add(compositionOffsetEntry.SampleOffset);
            }
        }

        return sampleTimeOffsets;
    }

    /// <summary>
    /// FirstChunk numbers are 1-based. A run ends where the next one begins, and the last run
    /// reaches the final chunk. For example, runs starting at chunks 1 and 3 with 5 chunks in total
    /// span 2 and 3 chunks.
    /// </summary>
    private static int GetChunksInRun(IReadOnlyList<SampleToChunkEntry> chunkRuns,
                                      int index,
                                      int totalNumberOfChunks)
    {
        var currentChunkRun = chunkRuns[index];
        if (ReferenceEquals(currentChunkRun, chunkRuns.Last()))
        {
            return (int)(totalNumberOfChunks - currentChunkRun.FirstChunk) + 1;
        }

        return (int)(chunkRuns[index + 1].FirstChunk - currentChunkRun.FirstChunk);
    }
}
