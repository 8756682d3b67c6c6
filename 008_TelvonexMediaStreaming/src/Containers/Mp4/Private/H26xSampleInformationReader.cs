/*
 * Extends the shared sample reader for H.264 and H.265 tracks in two ways. It rewrites each
 * sample's length-prefixed NAL units into start-code form, and it shifts decoding timestamps by
 * the per-sample composition offsets.
 */
using System.Linq;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
///     H.264 and H.265 sample data are often wrapped in NAL Units (NALUs) where the syncpoint is an
///     Instantaneous Decoder Refresh (IDR) picture.
/// </summary>
internal class H26xSampleInformationReader : SampleInformationReader
{
    public H26xSampleInformationReader(MediaBox mediaBox, MediaDataBox mediaDataBox, ProvideExactDataSpan provideData)
        : base(mediaBox, mediaDataBox, provideData)
    {
    }

    public override DataSpan GetMediaFrameDataSpan(int sampleIndex)
    {
        var sampleDataSpan = base.GetMediaFrameDataSpan(sampleIndex);
        // Samples are split on four-byte length fields and rejoined with three-byte start codes,
        // so the returned span is one byte shorter per NAL unit.
        var accessUnits = NalUnitPrefixService.GetNalUnits(sampleDataSpan, NalUnitPrefixFormat.FourByteLengthField);
        var convertedSpan = NalUnitPrefixService.ToPrefixedData(accessUnits, NalUnitPrefixFormat.ThreeByteStartCode);
        return convertedSpan;
    }

    public DateTime AddTimeOffsetToDecodingTime(int sampleIndex, DateTime timeStamp)
    {
        // Initialization must run before SampleTimeOffsets and the media header are read.
        InitializeIfUninitialized();
        var timeScale = MediaBox.MediaHeaderBox.Timescale;
        if (TryGetTimeOffset(sampleIndex, out var offset))
            timeStamp = GetCompositionTimeStamp(timeStamp, timeScale, offset);
        return timeStamp;
    }

    private static DateTime GetCompositionTimeStamp(DateTime decodingTime, uint timeScale, long offSet)
    {
        if (offSet == 0)
            return decodingTime;
        // Offsets are in media timescale ticks; for example, an offset of 1500 at a timescale of
        // 90000 adds about 16.7 milliseconds.
        return decodingTime.AddSeconds((double)offSet / timeScale);
    }

    private bool TryGetTimeOffset(int sampleIndex, out long offset)
    {
        offset = 0;

        // An empty offset list means decode and composition times coincide, so the timestamp is
        // returned unchanged.
        if (!SampleTimeOffsets.Any())
            return false;

        offset = SampleTimeOffsets[sampleIndex];
        return true;
    }

    private static bool IsDisposable(int sampleDependencyValue)
    {
        return sampleDependencyValue == 2;
    }
}
