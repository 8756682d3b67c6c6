/*
 * Only two stream type codes are named; any other value casts to an unnamed member.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    enum StreamType
    {
        VisualStream = 0x04,
        AudioStream = 0x05,
    }
}
