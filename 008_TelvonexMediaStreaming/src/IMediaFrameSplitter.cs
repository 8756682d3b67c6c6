namespace Telvonex.MediaStreaming;

/// <summary>
/// Writes one incoming stream to any number of outputs that attach and detach while it runs;
/// each output starts at the last key frame (or at the next frame without pre-roll).
/// </summary>
public interface IMediaFrameSplitter : IWriteFilter<MediaFrame>, IDisposable
{
    Task AttachOutputAsync(IWriteFilter<MediaFrame> output, Action startedCallback, CancellationToken ct);

    Task AttachOutputAsync(IWriteFilter<MediaFrame> output, bool doIncludePreRollFrames, Action startedCallback, CancellationToken ct);
}
