/*
 * Groups sample offsets into chunks and turns them into sample-to-chunk and chunk offset boxes for
 * one track. AddOffset is called once per sample in write order, and each run of samples with the
 * same format becomes one chunk. A change of format or a call to BreakChunk closes the open chunk.
 * Each Get method flushes the open chunk and keeps only the chunks of its own format.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using System.Collections.Generic;
    using System.Linq;

    internal class SampleToChunkProvider
    {
        /// <summary>
        /// Closed chunks of both formats, in the order they were opened.
        /// </summary>
        private readonly List<ChunkDataInformation> chunkInformation = new List<ChunkDataInformation>();

        /// <summary>
        /// The open chunk that is still collecting samples, or null when there is none.
        /// </summary>
        private ChunkDataInformation currentChunk;

        public void AddOffset(ulong byteOffset, MajorFormat format)
        {
            if (format != MajorFormat.Audio && format != MajorFormat.Video)
            {
                return;
            }

            // A fresh chunk starts at zero because the same-format branch below counts this
            // sample.
            if (this.currentChunk == null)
            {
                this.currentChunk = new ChunkDataInformation { ByteOffset = byteOffset, SampleCount = 0, Format = format };
            }

            if (this.currentChunk.Format == format)
            {
                this.currentChunk.SampleCount++;
            }
            else
            {
                // A format switch closes the current chunk, and the new chunk already counts this
                // sample.
                this.chunkInformation.Add(this.currentChunk);
                this.currentChunk = new ChunkDataInformation { ByteOffset = byteOffset, SampleCount = 1, Format = format };
            }
        }

        /// <summary>
        /// Closes the current chunk, so the next sample opens a new one.
        /// </summary>
        public void BreakChunk()
        {
            if (this.currentChunk != null)
            {
                this.chunkInformation.Add(this.currentChunk);
                this.currentChunk = null;
            }
        }

        public ChunkBoxes GetAudioSampleChunkBoxes()
        {
            return this.GetSampleChunkBoxes(MajorFormat.Audio);
        }

        public ChunkBoxes GetVideoSampleChunkBoxes()
        {
            return this.GetSampleChunkBoxes(MajorFormat.Video);
        }

        private ChunkBoxes GetSampleChunkBoxes(MajorFormat format)
        {
            if (this.currentChunk != null)
            {
                this.chunkInformation.Add(this.currentChunk);
                this.currentChunk = null;
            }

            var sampleToChunkEntries = new List<SampleToChunkEntry>();
            var chunkOffsets = new List<ulong>();
            // Chunk numbers start at 1 and count only chunks of the requested format.
            uint i = 1;

            foreach (var chunkInfo in this.chunkInformation.Where(c => c.Format == format))
            {
                // Each chunk gets one entry with sample description index 1. For example, audio at
                // 0 and 100, video at 200 and audio at 300 give audio entries (1, 2, 1) and (2, 1,
                // 1) with offsets 0 and 300.
                sampleToChunkEntries.Add(new SampleToChunkEntry(i, chunkInfo.SampleCount, 1u));
                chunkOffsets.Add(chunkInfo.ByteOffset);
                i++;
            }

            return new ChunkBoxes(new SampleToChunkBox(sampleToChunkEntries), new ChunkLargeOffsetBox(chunkOffsets));
        }

        private class ChunkDataInformation
        {
            public ulong ByteOffset { get; set; }
            public uint SampleCount { get; set; }
            public MajorFormat Format { get; set; }
        }
    }
}
