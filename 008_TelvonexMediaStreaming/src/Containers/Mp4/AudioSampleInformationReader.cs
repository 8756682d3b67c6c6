/*
 * Locates the bytes of one audio sample inside the media data box. The base class builds the
 * per-sample tables on first use. This reader takes the sample's absolute file position and its
 * size, turns the position into an offset from the start of the media data, and slices that range
 * out.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    using Telvonex.Core.Contracts;

    /// <summary>
    /// Reference: ISO/IEC 14496-12:2012, 8.30.3, 8.30.4, 8.30.5, 8.30.6, 8.30.7
    /// Reads sample information (decoding time stamp etc), but not the actual payload.
    /// </summary>
    internal class AudioSampleInformationReader : SampleInformationReaderBase
    {
        public AudioSampleInformationReader(MediaBox mediaBox, MediaDataBox mediaDataBox) : base(mediaBox, mediaDataBox)
        {
        }

        public DataSpan GetMediaFrameDataSpan(int sampleIndex)
        {
            // Must run before SampleDataPositions is read, because that list stays null until the
            // base class has parsed the sample tables.
            this.InitializeIfUninitialized();
            var mediaDataSpan = this.MediaDataBox.MediaDataSpan;
            var mediaDataStartPosition = this.MediaDataBox.BeginPosition;

            uint sampleSize = this.GetSampleSize(sampleIndex);
            ulong samplePosition = this.SampleDataPositions[sampleIndex];
            if (samplePosition < mediaDataStartPosition)
            {
                throw new MediaException($"Sample at sampleIndex {sampleIndex} starts before the media data");
            }

            // For example, a sample at file position 1200 in a media data box that begins at 1000
            // gives offset 200, and with size 300 the slice covers offsets 200 through 499.
            ulong sampleOffset = samplePosition - mediaDataStartPosition;
            // Slice takes uint arguments, so both the start and the end of the sample must fit in
            // 32 bits. The ulong sum cannot wrap, because the offset is already at most
            // uint.MaxValue.
            if (sampleOffset > uint.MaxValue || sampleOffset + sampleSize > uint.MaxValue)
            {
                throw new MediaException($"Sample at sampleIndex {sampleIndex} lies outside the media data");
            }

            var sampleData = mediaDataSpan.Slice((uint)sampleOffset, sampleSize);
            return sampleData;
        }
    }
}
