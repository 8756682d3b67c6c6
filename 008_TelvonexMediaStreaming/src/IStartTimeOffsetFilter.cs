/*
 * Media frame write filter that forwards to a settable output, which may be null.
 */
namespace Telvonex.MediaStreaming;

public interface IStartTimeOffsetFilter : IWriteFilter<MediaFrame>, IWriteFilter
{
    IWriteFilter<MediaFrame>? Output
    {
        get;
        set;
    }
}
