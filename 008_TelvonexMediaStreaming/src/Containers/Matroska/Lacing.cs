/*
 * Lacing modes; Xiph takes 1 implicitly, the others are set explicitly.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska
{
    internal enum Lacing
    {
        No,
        Xiph,
        Ebml = 3,
        FixedSize = 2
    }
}
