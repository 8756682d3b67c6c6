/*
 * Groups the byte offsets of interleaved video and audio samples into chunks, then builds a
 * sample-to-chunk box and a chunk-offset box for each track. AddOffset extends the open chunk
 * while the format repeats and closes it when the format changes; BreakChunk closes it explicitly.
 * The Get methods flush the open chunk and then filter the closed chunks by format, so both tracks
 * are built from the same list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Provides a list of chunk information.
    /// </summary>
    /// <inheritdoc/>
    internal class SampleToChunkProvider
    {
        private readonly List<ChunkDataInformation> chunkInformation = new List<ChunkDataInformation>();

        private ChunkDataInformation? currentChunk;

        /// <summary>
        /// Formats ordered after Audio in the enum are dropped. A fresh chunk starts at count 0 so
        /// the match branch of the same call raises it to 1. Example: Video@0, Video@100, Audio@200
        /// leaves a closed video chunk at 0 with 2 samples and an open audio chunk at 200 with 1.
        /// </summary>
        public void AddOffset(ulong byteOffset, MajorFormat format)
        {
            if (format > MajorFormat.Audio)
            {
                return;
            }

            if (currentChunk == null)
            {
                currentChunk = new ChunkDataInformation
                {
                    ByteOffset = byteOffset,
                    SampleCount = 0,
                    Format = format
                };
            }

            if (currentChunk.Format == format)
            {
                currentChunk.SampleCount++;
            }
            else
            {
                chunkInformation.Add(currentChunk);

                currentChunk = new ChunkDataInformation
                {
                    ByteOffset = byteOffset,
                    SampleCount = 1,
                    Format = format
                };
            }
        }

        public void BreakChunk()
        {
            if (currentChunk != null)
            {
                chunkInformation.Add(currentChunk);
                currentChunk = null;
            }
        }

        public ChunkBoxes GetAudioSampleChunkBoxes()
        {
            return GetSampleChunkBoxes(MajorFormat.Audio);
        }

        public ChunkBoxes GetVideoSampleChunkBoxes()
        {
            return GetSampleChunkBoxes(MajorFormat.Video);
        }

        private ChunkBoxes GetSampleChunkBoxes(MajorFormat format)
        {
            if (currentChunk != null)
            {
                chunkInformation.Add(currentChunk);
                currentChunk = null;
            }

            var entries = new List<SampleToChunkEntry>();
            var offsets = new List<ulong>();
            uint chunkIndex = 1;

            // Chunk numbers restart at 1 for each format and every entry uses description 1;
            // offsets keep the same order, so row n of both boxes describes chunk n.
            foreach (var chunk in chunkInformation.Where(c => c.Format == format))
            {
                entries.Add(new SampleToChunkEntry(chunkIndex, chunk.SampleCount, 1));
                offsets.Add(chunk.ByteOffset);
                chunkIndex++;
            }

            return new ChunkBoxes(new SampleToChunkBox(entries), new ChunkLargeOffsetBox(offsets));
        }

        private class ChunkDataInformation
        {
            public ulong ByteOffset { get; set; }

            public uint SampleCount { get; set; }

            public MajorFormat Format { get; set; }
        }
    }
}
