/*
 * Splits a span into separate AV1 OBUs and reads an OBU's type from its header byte.
 */
namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

public interface IObuService
{
    IReadOnlyList<DataSpan> GetObus(DataSpan dataSpan);

    ObuType GetObuType(byte headerByte);
}
