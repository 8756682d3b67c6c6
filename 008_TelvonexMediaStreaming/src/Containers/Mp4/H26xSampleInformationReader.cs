/*
 * Extends the generic sample reader for H26x tracks: frames are rewritten from 4-byte
 * length-prefixed NAL units to 3-byte start codes, decode times are shifted by per-sample
 * composition offsets, and samples are classified as B-frames from dependency or offset tables.
 * The timing and B-frame methods call InitializeIfUninitialized before reading those sample
 * tables.
 */
using System;
using System.Linq;

namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Provide metadata about the samples contained in an H26x MP4 file
    /// </summary>
    internal class H26xSampleInformationReader : SampleInformationReader
    {
        public H26xSampleInformationReader(MediaBox mediaBox, MediaDataBox mediaDataBox, ProvideExactDataSpan provideData)
            : base(mediaBox, mediaDataBox, provideData)
        {
        }

        public override DataSpan GetMediaFrameDataSpan(int sampleIndex)
        {
            var dataSpan = base.GetMediaFrameDataSpan(sampleIndex);

            // Create a list of Nal Units from the input stream.
            var nalUnits = NalUnitPrefixService.GetNalUnits(dataSpan, NalUnitPrefixFormat.FourByteLengthField);

            // Rewrite the NAL Unit prefix to be a 3-byte start code.
            return NalUnitPrefixService.ToPrefixedData(nalUnits, NalUnitPrefixFormat.ThreeByteStartCode);
        }

        public DateTime AddTimeOffsetToDecodingTime(int sampleIndex, DateTime timeStamp)
        {
            InitializeIfUninitialized();

            uint timeScale = MediaBox.MediaHeaderBox.Timescale;
            bool hasOffset = TryGetTimeOffset(sampleIndex, out uint offset);

            if (hasOffset)
            {
                // The offset is in media timescale units; an offset of 3000 with a timescale of
                // 90000 adds 1/30 second.
                timeStamp = GetCompositionTimeStamp(timeStamp, timeScale, offset);
            }

            return timeStamp;
        }

        public bool IsBFrame(int sampleIndex)
        {
            InitializeIfUninitialized();

            // Dependency data wins when present; otherwise the result is true only when an offset
            // table exists and this sample's offset is zero, and false when neither table exists.
            if (SampleDependencies.Any())
            {
                return IsDisposable(SampleDependencies[sampleIndex]);
            }

            return this.TryGetTimeOffset(sampleIndex, out uint offset) && offset == 0;
        }

        private static DateTime GetCompositionTimeStamp(DateTime decodingTime, uint timeScale, uint offSet)
        {
            if (offSet == 0)
            {
                return decodingTime;
            }

            return decodingTime.AddSeconds((double)offSet / timeScale);
        }

        private bool TryGetTimeOffset(int sampleIndex, out uint offset)
        {
            offset = 0;

            // An empty offset table reports no offset and leaves offset at zero.
            if (!SampleTimeOffsets.Any())
            {
                return false;
            }

            offset = SampleTimeOffsets[sampleIndex];
            return true;
        }

        private static bool IsDisposable(int sampleDependencyValue)
        {
            return sampleDependencyValue == (int)DataStatus.Disposable;
        }
    }
}
