namespace Telvonex.MediaStreaming;

/// <summary>
/// The first filter of a chain: it can be asked to end its stream (orderly) or abort it.
/// </summary>
public interface ISourceFilter : IBaseFilter
{
    void EndStreaming();

    void AbortStreaming();
}
