namespace Telvonex.MediaStreaming;

/// <summary>
/// A source of media frames read one at a time; handed out by <see cref="ObjectProvider"/>.
/// </summary>
public interface IMediaFrameReader : IMediaFrameReadFilter
{
    /// <summary>
    /// The bytes the frames are read from; set once, before <c>Start</c>.
    /// </summary>
    IDataSpanReadFilter Input { get; set; }
}
