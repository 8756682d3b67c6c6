/*
 * A filter that returns a data span of a requested length.
 */
namespace Telvonex.MediaStreaming;

public interface IDataSpanReadFilter : IBaseFilter
{
    DataSpan Read(uint length);
}
