/*
 * Filters that can be stopped, plus a typed variant that accepts items through Write.
 */
namespace Telvonex.MediaStreaming;

public interface IWriteFilter : IBaseFilter
{
    void Stop();
}

public interface IWriteFilter<in T> : IWriteFilter
{
    void Write(T mediaItem);
}
