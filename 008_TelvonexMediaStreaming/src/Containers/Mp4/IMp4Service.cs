
/*
 * Builds the parts of an MP4 file: the file type box, a movie box assembled either from ready-made
 * track boxes or from video and optional audio information, per-track sample entries and track
 * boxes, and video sample data for a frame, given a video encoding and NAL unit prefix formats.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4;

internal interface IMp4Service
{
    MovieBox CreateMovieBox(IReadOnlyList<TrackBox> tracks, uint timeScale, uint duration);

    /// <summary>
    /// Audio is optional here: audioInformation may be null, and audioTrackId is passed alongside
    /// it.
    /// </summary>
    MovieBox CreateMovieBox(
        VideoInformation videoInformation,
        uint videoTrackId,
        uint videoTimeScale,
        uint defaultSampleDuration,
        NalUnitPrefixFormat nalUnitPrefixFormat,
        AudioInformation? audioInformation,
        uint audioTrackId
    );

    BaseBox CreateFileTypeBox();

    /// <summary>
    /// Takes both a source and a target NAL unit prefix format for the frame's data.
    /// </summary>
    DataSpan GetVideoSampleData(
        MediaFrame mediaFrame,
        VideoEncoding videoEncoding,
        NalUnitPrefixFormat sourceNalUnitPrefixFormat,
        NalUnitPrefixFormat targetNalUnitPrefixFormat
    );

    SampleEntry GetVideoSampleEntry(VideoInformation videoInformation, NalUnitPrefixFormat nalUnitPrefixFormat);

    SampleEntry GetAudioSampleEntry(AudioInformation audioInformation, uint trackId);

    TrackBox GetVideoTrackBox(
        uint trackId,
        VideoInformation videoInformation,
        SampleTableBox sampleTableBox,
        uint timeScale,
        TimeSpan duration,
        NalUnitPrefixFormat nalUnitPrefixFormat
    );

    TrackBox GetAudioTrackBox(uint trackId, SampleTableBox sampleTableBox, uint timeScale, TimeSpan duration);
}
