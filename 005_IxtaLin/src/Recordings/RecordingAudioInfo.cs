/*
 * Read-only audio description of a recording: MIME type, bitrate and sample rate, each stored
 * unchecked by the constructor.
 */
namespace IxtaLin.Recordings
{
    public class RecordingAudioInfo
    {
        public RecordingAudioInfo(AudioMimeType mimeType, int bitrate, int sampleRate)
        {
            MimeType = mimeType;
            Bitrate = bitrate;
            SampleRate = sampleRate;
        }

        public AudioMimeType MimeType { get; private set; }

        public int Bitrate { get; private set; }

        public int SampleRate { get; private set; }
    }
}
