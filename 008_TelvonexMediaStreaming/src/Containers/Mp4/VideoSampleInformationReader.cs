namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Serialization;
    using System;
    using System.Linq;

    /// <summary>
    /// Reference: ISO/IEC 14496-12:2012, 8.30.3, 8.30.4, 8.30.5, 8.30.6, 8.30.7
    /// Reads sample information (decoding time stamp etc), but not the actual payload.
    /// </summary>
    internal class VideoSampleInformationReader : SampleInformationReaderBase
    {
        /// <summary>
        /// Reference: ISO/IEC 14496-15:2014, 4.6, "Note 1"
        /// If an H.264/AVC video sample has multiple NAL units, a 4-byte (normative) length field precedes each NAL unit
        /// </summary>
        private const uint SizeOfSizeField = 4u;

        /// <summary>
        /// Reference: ISO/IEC 14496-15:2014, 5.2.3.1.2, Semantics.
        /// </summary>
        private const uint SizeOfHeaderSizeField = 4u;

        public VideoSampleInformationReader(MediaBox mediaBox, MediaDataBox mediaDataBox) : base(mediaBox, mediaDataBox)
        {
        }

        public DataSpan GetMediaFrameDataSpan(int sampleIndex)
        {
            this.InitializeIfUninitialized();
            var mediaDataSpan = this.MediaDataBox.MediaDataSpan;
            var mediaDataStartPosition = this.MediaDataBox.BeginPosition;

            // Goal: Return a byte sequence from the mediaDataSpan such that
            // it starts at a sampleOffset and is sampleSize long.
            // But first the first four bytes need to be excluded, because
            // they indicate the size (not actual data).

            uint sampleSize = this.GetSampleSize(sampleIndex);
            ulong samplePosition = this.SampleDataPositions[sampleIndex];
            if (sampleSize < SizeOfSizeField || samplePosition < mediaDataStartPosition)
            {
                throw new MediaException($"Invalid sample position or size for sample at sampleIndex {sampleIndex}");
            }

            ulong sampleOffset = samplePosition - mediaDataStartPosition;
            if (sampleOffset > uint.MaxValue || sampleOffset + sampleSize > uint.MaxValue)
            {
                throw new MediaException($"Sample at sampleIndex {sampleIndex} lies outside the media data");
            }

            // Tell me how many bytes are in this NAL unit
            DataSpan mediaUnitSizeBytes = mediaDataSpan.Slice((uint)sampleOffset, SizeOfSizeField);

            // The length field is big-endian, as read here.
            var byteReader = new ByteSequenceReader(mediaUnitSizeBytes.ToByteArraySpan());
            var mediaUnitSize = BigEndianDeserializer.DeserializeUInt32(byteReader);

            // The Media unit does not contain NAL units, the NAL header + size is missing (so are some other headers).
            if (mediaUnitSize != (sampleSize - VideoSampleInformationReader.SizeOfSizeField))
            {
                // Will not work with iPhone videos unless this if statement is present.
                // Goal: Skip the NAL size and the NAL headers, when making the frame data span.
                if ((ulong)mediaUnitSize + (2 * VideoSampleInformationReader.SizeOfSizeField) > sampleSize)
                {
                    throw new MediaException($"Invalid NAL unit size {mediaUnitSize} in sample at sampleIndex {sampleIndex}");
                }

                // Skips the first NAL unit and its length field; the next line then skips the
                // second length field.
                sampleOffset += mediaUnitSize + VideoSampleInformationReader.SizeOfSizeField;

                // Goal: Remove 4 byte H264 NAL Unit (4 byte size) start code prefix.
            }

            sampleOffset += SizeOfSizeField;
            // The payload length is what remains of the sample after the skipped bytes.
            var mediaUnitPayloadSize = sampleSize - (sampleOffset - (samplePosition - mediaDataStartPosition));
            if (sampleOffset + mediaUnitPayloadSize > uint.MaxValue)
            {
                throw new MediaException($"Sample at sampleIndex {sampleIndex} lies outside the media data");
            }

            var mediaUnitPayload = mediaDataSpan.Slice((uint)sampleOffset, (uint)mediaUnitPayloadSize);
            // The payload is returned with a 3-byte start code prefix in place of the removed
            // length field.
            return new DataSpan(new DataSpan[]
            {
                NalUnitPrefixService.ThreeByteStartCode.ToArray(),
                mediaUnitPayload
            });
        }

        /// <summary>
        /// Without a composition offset table the decoding time is returned unchanged.
        /// </summary>
        public DateTime AddTimeOffsetToDecodingTime(int sampleIndex, DateTime timeStamp)
        {
            this.InitializeIfUninitialized();

            uint timeScale = this.MediaBox.MediaHeaderBox.Timescale;

            if (this.TryGetTimeOffset(sampleIndex, out var offset))
            {
                timeStamp = GetCompositionTimeStamp(timeStamp, timeScale, offset);
            }

            return timeStamp;
        }

        /// <summary>
        /// Reference: ISO/IEC 14496-12:2012, 8.30.2 (sample sync pont order: 8.20.3)
        /// </summary>
        public bool IsBFrame(int sampleIndex)
        {
            this.InitializeIfUninitialized();

            // When dependency flags exist, a sample counts as a B-frame only if it is disposable;
            // otherwise a zero composition offset is used as the sign.
            if (this.SampleDependencies.Any()) // 8.6.4.1 & 4.5.16.8
            {
                return IsDisposable(this.SampleDependencies[sampleIndex]);
            }

            // With neither dependency flags nor offsets, no sample is reported as a B-frame.
            return this.TryGetTimeOffset(sampleIndex, out var timeOffset)
                   && timeOffset == 0;
        }

        private static DateTime GetCompositionTimeStamp(DateTime decodingTime, uint timeScale, uint offSet)
        {
            if (offSet == 0)
            {
                return decodingTime;
            }

            // Offsets are treated as unsigned, so the composition time is never before the
            // decoding time.
            return decodingTime.AddSeconds((double)offSet / timeScale);
        }

        private bool TryGetTimeOffset(int sampleIndex, out uint offset)
        {
            offset = 0;

            // An empty list means the track has no composition offsets; otherwise one entry per
            // sample is expected.
            if (!this.SampleTimeOffsets.Any())
            {
                return false;
            }

            offset = this.SampleTimeOffsets[sampleIndex];
            return true;
        }

        /// <summary>
        /// Reference: ISO/IEC 14496-12:2012: 8.6.4.1
        /// </summary>
        private static bool IsDisposable(int sampleDependencyValue)
        {
            // The value 2 means no other sample depends on this one.
            return sampleDependencyValue == 2;
        }
    }
}
