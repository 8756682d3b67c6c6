/*
 * Wraps a track type decoded from a single byte. Deserialize accepts only the Video and Audio
 * codes and throws MediaException with the byte in hex for any other value, including other
 * TrackType members such as Complex or Subtitle.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal class TrackTypeElement
    {
        public TrackTypeElement(TrackType trackType)
        {
            TrackType = trackType;
        }

        public TrackType TrackType { get; }

        public static TrackTypeElement Deserialize(byte trackTypeByte)
        {
            switch (trackTypeByte)
            {
                case (byte)TrackType.Video:
                    return new TrackTypeElement(TrackType.Video);
                case (byte)TrackType.Audio:
                    return new TrackTypeElement(TrackType.Audio);
                default:
                    throw new MediaException("Unsupported track type 0x{0:X}", trackTypeByte);
            }
        }
    }
}
