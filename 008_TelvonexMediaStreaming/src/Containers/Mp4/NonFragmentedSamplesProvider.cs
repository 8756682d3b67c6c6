/*
 * Builds the complete sample list for one track of a non-fragmented MP4 from its sample table
 * boxes. Sample sizes, per-sample durations, optional composition offsets, chunk offsets,
 * samples-per-chunk runs and optional sync sample numbers are all read once in the constructor.
 * GetSamples goes through the chunks in order, places each chunk's samples back to back from the
 * chunk's offset within the media data, and totals the durations to give each sample its time.
 * Each sample's bytes go through the given converter, and the final total of ticks is returned to
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Telvonex.MediaStreaming.Containers.Mp4
{
	internal class NonFragmentedSamplesProvider
	{
		public NonFragmentedSamplesProvider(SampleTableBox sampleTableBox, MediaDataBoxInfo mediaDataBoxInfo, Func<DataSpan, DataSpan> accessUnitPrefixConverter)
		{
			this.accessUnitPrefixConverter = accessUnitPrefixConverter;

			mediaDataPosition = mediaDataBoxInfo.Position;
			mediaDataSpan = mediaDataBoxInfo.MediaDataSpan;

			sampleSizeBox = sampleTableBox.SampleSizeBox;
			// The sample count comes from the size box, also when a default sample size is set.
			sampleCount = (int)sampleTableBox.SampleSizeBox.SampleCount;
			syncSampleBox = sampleTableBox.SyncSampleBox;

			timeToSampleBox = sampleTableBox.TimeToSampleBox;

			chunkOffsets = sampleTableBox.ChunkOffsetBox.ChunkOffsetValues;
			sampleToChunkEntries = sampleTableBox.SampleToChunkBox.SampleToChunkEntries;

			// Composition offsets are optional; when they are absent, samples are timed by
			// decoding time alone.
			compositionOffsetEntries = sampleTableBox.CompositionTimeToSampleBox?.CompositionOffsetEntries;
		}

		public IReadOnlyList<SampleData> GetSamples(out uint ticksOffset)
		{
			var sampleTickDurations = GetSampleTickDurations();
			// The expanded durations have to cover exactly sampleCount samples, since the loop
			// below indexes them by sample number.
			ThrowIfInvalidSampleDeltaCount(sampleTickDurations);

			var sampleCompositionTickOffsets = GetSampleCompositionTickOffsets();

			var sampleData = new List<SampleData>(sampleCount);

			ticksOffset = 0;

			uint firstSampleIndexInChunk = 0;
			foreach (var chunk in GetChunks())
			{
				if (chunk.Offset < mediaDataPosition)
					throw new MediaException("Chunk offset {0} is before media data position {1}", chunk.Offset, mediaDataPosition);

				// Chunk offsets are file positions, so subtracting the media data position turns
				// them into offsets within mediaDataSpan.
				var mediaDataOffset = chunk.Offset - mediaDataPosition;

				// The sum is done in long so that a large per-chunk count cannot overflow uint and
				// slip past the check.
				if ((long)firstSampleIndexInChunk + chunk.NumberOfSamples > sampleCount)
					throw new MediaException("Invalid number of samples in chunks. Expected: {0}", sampleCount);

				var lastSampleIndexInChunk = firstSampleIndexInChunk + chunk.NumberOfSamples;
				for (uint i = firstSampleIndexInChunk; i < lastSampleIndexInChunk; ++i)
				{
					var sampleSize = GetSampleSize(i);

					// The sample time is the running decoding tick plus its composition offset.
					// For example, with durations of 512 and an offset of 1024, sample 0 is at
					// 1024 and sample 1 is at 1536.
					var sampleTicksOffset = GetSampleTicksOffset(ticksOffset, sampleCompositionTickOffsets, i);
					sampleData.Add(GetSampleData(i, mediaDataOffset, sampleSize, sampleTicksOffset));

					// After the last sample, ticksOffset holds the total duration of all samples,
					// and the caller receives it as the end offset.
					ticksOffset += sampleTickDurations[(int) i];
					mediaDataOffset += sampleSize;
				}

				firstSampleIndexInChunk = lastSampleIndexInChunk;
			}

			return sampleData;
		}

		private static uint GetSampleTicksOffset(uint ticksOffset, IReadOnlyList<uint> sampleCompositionTickOffsets, uint i)
		{
			if (sampleCompositionTickOffsets != null && i >= sampleCompositionTickOffsets.Count)
				throw new MediaException("Missing composition offset for sample {0}", i);

			// Without composition offsets, a sample's time is its decoding tick.
			return sampleCompositionTickOffsets == null ? ticksOffset : ticksOffset + sampleCompositionTickOffsets[(int) i];
		}

		private IEnumerable<Chunk> GetChunks()
		{
			var chunkIndex = 0;
			foreach (var offset in chunkOffsets)
			{
				// Sample-to-chunk entries use 1-based chunk numbers, and a chunk takes the last
				// entry that starts at or before it. For example, entries (1, 3 samples) and (5, 2
				// samples) give 3 samples each to chunks 1 to 4 and 2 samples to chunk 5 and
				// later.
				var sampleToChunkEntry = sampleToChunkEntries.LastOrDefault(entry => entry.FirstChunk <= chunkIndex + 1);
				if (sampleToChunkEntry == null)
					throw new MediaException("Could not get a valid SampleToChunkEntry for chunk {0}", chunkIndex);

				var chunk = new Chunk(sampleToChunkEntry.SamplesPerChunk, offset);
				// Chunks are produced lazily, so a missing entry throws while GetSamples is
				// iterating.
				yield return chunk;
				++chunkIndex;
			}
		}

		private bool IsSyncPoint(uint sampleIndex)
		{
			// With no sync sample box, every sample is a sync point. Sync sample numbers are
			// 1-based, so one is added to the index.
			return syncSampleBox == null ? true : syncSampleBox.SyncSampleNumbers.Contains(sampleIndex + 1);
		}

		private SampleData GetSampleData(uint sampleIndex, ulong mediaDataOffset, uint sampleSize, uint ticksOffset)
		{
			var mediaDataLength = (ulong) mediaDataSpan.Length;
			// The first test has to run first so that the subtraction cannot wrap. An offset
			// beyond the data, or a size larger than the bytes remaining, is rejected.
			if (mediaDataOffset > mediaDataLength || sampleSize > mediaDataLength - mediaDataOffset)
				throw new MediaException("Sample {0} is outside the media data", sampleIndex);

			var sourceData = mediaDataSpan.Slice((uint) mediaDataOffset, sampleSize);
			var convertedData = accessUnitPrefixConverter(sourceData);
			return new SampleData(IsSyncPoint(sampleIndex), ticksOffset, convertedData);
		}

		private uint GetSampleSize(uint sampleIndex)
		{
			// A nonzero default size applies to every sample; otherwise each sample has its own
			// table entry.
			return sampleSizeBox.DefaultSampleSize != 0u
				? sampleSizeBox.DefaultSampleSize
				: sampleSizeBox.EntrySizes[(int)sampleIndex];
		}

		private void ThrowIfInvalidSampleDeltaCount(IReadOnlyList<uint> sampleDeltas)
		{
			if (sampleDeltas.Count != sampleCount)
				throw new MediaException("Invalid number of time deltas: {0}. Expected: {1}", sampleDeltas.Count, sampleCount);
		}

		private IReadOnlyList<uint> GetSampleTickDurations()
		{
			var sampleTickDurations = new List<uint>();

			foreach (var entry in timeToSampleBox.TimeToSampleEntries)
			{
				// Run-length entries are expanded, so (3, 512) and (1, 256) become 512, 512, 512,
				// 256. Going past sampleCount throws before the expansion; falling short is caught
				// by ThrowIfInvalidSampleDeltaCount.
				if ((long) sampleTickDurations.Count + entry.SampleCount > sampleCount)
					throw new MediaException("Invalid number of time deltas: {0}. Expected: {1}", (long) sampleTickDurations.Count + entry.SampleCount, sampleCount);

				for (var counter = 0; counter < entry.SampleCount; ++counter)
				{
					sampleTickDurations.Add(entry.SampleDelta);
				}
			}

			return sampleTickDurations;
		}

		private IReadOnlyList<uint> GetSampleCompositionTickOffsets()
		{
			if (compositionOffsetEntries == null)
				return null;

			var sampleTickDurations = new List<uint>();

			foreach (var entry in compositionOffsetEntries)
			{
				// Unlike durations, extra offsets beyond sampleCount are silently cut off, and
				// having too few fails later, in GetSampleTicksOffset, at the first sample that
				// has no offset.
				for (var counter = 0; counter < entry.SampleCount && sampleTickDurations.Count < sampleCount; ++counter)
				{
					sampleTickDurations.Add((uint)entry.SampleOffset);
				}
			}

			return sampleTickDurations;
		}

		private class Chunk
		{
			public Chunk(uint numberOfSamples, ulong offset)
			{
				NumberOfSamples = numberOfSamples;
				Offset = offset;
			}

			public uint NumberOfSamples { get; }
			public ulong Offset { get; }
		}

		private readonly Func<DataSpan, DataSpan> accessUnitPrefixConverter;

		private readonly uint mediaDataPosition;
		private readonly DataSpan mediaDataSpan;

		private readonly int sampleCount;
		private readonly SyncSampleBox syncSampleBox;
		private readonly TimeToSampleBox timeToSampleBox;
		private readonly IEnumerable<ulong> chunkOffsets;
		private readonly IReadOnlyList<SampleToChunkEntry> sampleToChunkEntries;
		private readonly SampleSizeBox sampleSizeBox;

		private readonly IReadOnlyList<CompositionOffsetEntry> compositionOffsetEntries;
	}
}
