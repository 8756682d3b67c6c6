using Telvonex.MediaStreaming;

namespace Telvonex.Tests.MediaStreaming;

/// <summary>
/// The end of a test's filter chain: keeps the frames written to it and signals when enough
/// video frames arrived.
/// </summary>
internal sealed class FrameCollector : IWriteFilter<MediaFrame>
{
    private readonly int videoFramesWanted;
    private readonly List<MediaFrame> frames = new();

    public FrameCollector(int videoFramesWanted = int.MaxValue)
    {
        this.videoFramesWanted = videoFramesWanted;
    }

    public TaskCompletionSource Enough { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public IReadOnlyList<MediaFrame> Frames
    {
        get
        {
            lock (frames)
            {
                return frames.ToArray();
            }
        }
    }

    public void Start()
    {
    }

    public void Stop()
    {
    }

    public void Write(MediaFrame mediaItem)
    {
        lock (frames)
        {
            frames.Add(mediaItem);
            if (frames.Count(f => f.MajorFormat == MajorFormat.Video) >= videoFramesWanted)
            {
                Enough.TrySetResult();
            }
        }
    }
}
