namespace Telvonex.MediaStreaming;

/// <summary>
/// A source of media frames read one at a time; handed out by <see cref="ObjectProvider"/>.
/// </summary>
public interface IMediaFrameReader : IMediaFrameReadFilter
{
}
