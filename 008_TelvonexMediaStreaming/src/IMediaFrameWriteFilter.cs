/*
 * Marker interface for media frame write filters; adds no members.
 */
namespace Telvonex.MediaStreaming;

public interface IMediaFrameWriteFilter : IWriteFilter<MediaFrame>
{
}
