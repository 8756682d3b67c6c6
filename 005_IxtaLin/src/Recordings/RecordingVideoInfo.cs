/*
 * Read-only video description of a recording, filled once by the constructor without checks. Width
 * and height are integers, while frame rate and resolution stay strings exactly as passed.
 */
namespace IxtaLin.Recordings
{
    public class RecordingVideoInfo
    {
        public RecordingVideoInfo(VideoMimeType mimeType, int width, int height, string frameRate, string resolution)
        {
            MimeType = mimeType;
            Width = width;
            Height = height;
            FrameRate = frameRate;
            Resolution = resolution;
        }

        public VideoMimeType MimeType { get; private set; }

        public int Width { get; private set; }

        public int Height { get; private set; }

        public string FrameRate { get; private set; }

        public string Resolution { get; private set; }
    }
}
