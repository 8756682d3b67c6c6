namespace Telvonex.MediaStreaming;

/// <summary>
/// Runs one output of the splitter: writes the initialization frames, then the buffered and new
/// frames from the output's read position, until the stream ends or the output is cancelled.
/// </summary>
internal interface ISplitterOutputService
{
    Task RunAsync(MediaFrameSplitterOutput splitterOutput, IEnumerable<MediaFrame> initializationFrames,
        ISplitterOutputFrameProvider frameProvider, bool isExpectingVideoFrames, CancellationToken ct);
}
