/*
 * Kinds of content a media frame can carry, from video to status.
 */
namespace Telvonex.MediaStreaming;

public enum MajorFormat
{
    Video = 0,
    Audio = 1,
    Configuration = 2,
    MediaType = 3,
    StreamInfo = 4,
    EndOfStream = 5,
    ApplicationData = 6,
    Status = 7,
    VideoInfo = 8
}
