/*
 * A Matroska tag value that writes itself out as a data span.
 */
namespace Telvonex.MediaStreaming.Containers.Matroska;

public interface IMatroskaTagValue
{
    DataSpan Serialize();
}
