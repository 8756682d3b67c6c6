/*
 * AV1 OBU type codes; Reserved is zero, and values above eight have no member.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

public enum ObuType
{
    Reserved = 0,
    SequenceHeader = 1,
    TemporalDelimiter = 2,
    FrameHeader = 3,
    TileGroup = 4,
    MetaData = 5,
    Frame = 6,
    RedundantFrameHeader = 7,
    TileList = 8
}
