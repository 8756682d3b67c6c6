/*
 * Matroska block lacing modes whose values match the two-bit lacing field; None aliases No.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska.Private;

internal enum Lacing
{
    No = 0x0,
    None = No,
    Xiph = 0x1,
    Ebml = 0x3,
    FixedSize = 0x2
}
