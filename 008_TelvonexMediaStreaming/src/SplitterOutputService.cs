using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming;

/// <summary>
/// Runs one splitter output: starts it, writes the initialization frames (the media type first),
/// then every frame from the output's read position on, marking the frames before the pre-roll
/// position as pre-roll (decoded, not shown), until the end of the stream or cancellation; the
/// output is stopped in every case.
/// </summary>
internal class SplitterOutputService : ISplitterOutputService
{
    private readonly ILog log = Log.Create();

    public Task RunAsync(MediaFrameSplitterOutput splitterOutput, IEnumerable<MediaFrame> initializationFrames,
        ISplitterOutputFrameProvider frameProvider, bool isExpectingVideoFrames, CancellationToken ct)
    {
        var initialization = initializationFrames.OrderBy(frame => frame.MajorFormat == MajorFormat.MediaType ? 0 : 1).ToArray();
        return Task.Factory.StartNew(() => Run(splitterOutput, initialization, frameProvider, isExpectingVideoFrames, ct),
            ct, TaskCreationOptions.LongRunning, TaskScheduler.Default);
    }

    private void Run(MediaFrameSplitterOutput splitterOutput, IReadOnlyList<MediaFrame> initializationFrames,
        ISplitterOutputFrameProvider frameProvider, bool isExpectingVideoFrames, CancellationToken ct)
    {
        log.Debug("Output starts at position {0}, expecting video: {1}", splitterOutput.NextReadPosition, isExpectingVideoFrames);
        var output = splitterOutput.Output;
        output.Start();
        try
        {
            foreach (var frame in initializationFrames)
            {
                output.Write(frame);
            }

            splitterOutput.StartedCallback?.Invoke();

            while (true)
            {
                var position = splitterOutput.NextReadPosition;
                var frame = frameProvider.GetFrame(position, ct);
                output.Write(IsPreRoll(splitterOutput, position, frame) ? AsPreRoll(frame) : frame);
                if (frame.MajorFormat == MajorFormat.EndOfStream)
                {
                    return;
                }

                splitterOutput.NextReadPosition = frameProvider.GetNextPosition(position);
            }
        }
        finally
        {
            output.Stop();
        }
    }

    private static bool IsPreRoll(MediaFrameSplitterOutput splitterOutput, uint position, MediaFrame frame) =>
        frame.MajorFormat == MajorFormat.Video && !frame.PreRoll && position < splitterOutput.PreRollBeforePosition;

    private static MediaFrame AsPreRoll(MediaFrame frame) =>
        new MediaFrame(frame.MajorFormat, frame.FrameType, true, frame.StartTime, frame.Data, frame.DigitalSignatureValidity);
}
