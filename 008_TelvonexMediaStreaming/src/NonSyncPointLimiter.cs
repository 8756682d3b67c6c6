/*
 * Passes every frame downstream while counting consecutive video frames that are not sync points.
 * A video sync point resets the count, Start resets it too, and non-video frames leave it
 * unchanged. When the count goes above the limit, Write throws GeneralMediaException and that
 * frame is not forwarded. Start requires Output to be set, and Output can be assigned only once.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming;

public class NonSyncPointLimiter : IWriteFilter<MediaFrame> {
    private readonly int nonSyncPointLimit;

    private int nonSyncPointCounter;

    private IWriteFilter<MediaFrame> output;

    public NonSyncPointLimiter(int nonSyncPointLimit) {
        this.nonSyncPointLimit = nonSyncPointLimit;
    }

    public IWriteFilter<MediaFrame> Output {
        get => output;
        set {
            if (output != null) {
                throw new InvalidOperationException("Output filter already set.");
            }

            output = value;
        }
    }

    public void Start() {
        if (output == null) {
            throw new InvalidOperationException("Output filter must be set.");
        }

        Log.Debug("Start");

        nonSyncPointCounter = 0;

        output.Start();
    }

    public void Stop() {
        Log.Debug("Stop");

        output.Stop();
    }

    public void Write(MediaFrame mediaItem) {
        if (mediaItem.MajorFormat == MajorFormat.Video) {
            if (mediaItem.IsSyncPoint) {
                nonSyncPointCounter = 0;
            } else {
                nonSyncPointCounter++;
                // With a limit of 2, a sync point followed by two non-sync frames passes, and a
                // third non-sync frame makes the count 3 and throws. A limit of 0 rejects any
                // non-sync video frame.
                if (nonSyncPointCounter > nonSyncPointLimit) {
                    throw new GeneralMediaException($"Non sync-point limit exceeded ({nonSyncPointLimit}).");
                }
            }
        }

        output.Write(mediaItem);
    }

    public FilterInfo GetFilterInfo() =>
        new(
            nameof(NonSyncPointLimiter),
            GetHashCode(),
            new Dictionary<string, string> { { nameof(nonSyncPointLimit), $"{nonSyncPointLimit}" } },
            Output.GetFilterInfo());
}
