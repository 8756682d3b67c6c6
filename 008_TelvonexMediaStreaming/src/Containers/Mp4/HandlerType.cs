/*
 * Handler codes, each nonzero one packing four bytes into a 32-bit integer; None is zero.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4
{
    enum HandlerType
    {
        None = 0x00000000,
        Sound = 0x736F756E,
        Video = 0x76696465,
    }
}
