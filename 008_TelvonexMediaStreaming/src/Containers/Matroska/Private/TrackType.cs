/*
 * Matroska track type codes as stored in a track entry's type element.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private;

internal enum TrackType
{
    Video = 0x1,
    Audio = 0x2,
    Complex = 0x3,
    Logo = 0x10,
    Subtitle = 0x11,
    Buttons = 0x12,
    Control = 0x20,
    Metadata = 0x21
}
