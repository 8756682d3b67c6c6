/*
 * Maps the single track type byte read from a track entry to a TrackType. Only the video, audio
 * and metadata codes are accepted, and any other byte throws.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Matroska.Private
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
                case 0x01: return new TrackTypeElement(TrackType.Video);
                case 0x02: return new TrackTypeElement(TrackType.Audio);
                case 0x21: return new TrackTypeElement(TrackType.Metadata);
                // The message shows the rejected byte in hex, for example 0x11.
                default: throw new GeneralMediaException($"Unsupported track type 0x{trackTypeByte:X}");
            }
        }
    }
}
