namespace Telvonex.MediaStreaming;

/// <summary>
/// A filter that media frames are read from; null or an end-of-stream frame ends the stream.
/// </summary>
public interface IMediaFrameReadFilter : IBaseFilter
{
    MediaFrame Read();
}
