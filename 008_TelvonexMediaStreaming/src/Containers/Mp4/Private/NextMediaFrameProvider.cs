namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Wraps a frame sequence so callers can ask whether a frame is left before taking it.
/// </summary>
internal class NextMediaFrameProvider
{
    private readonly IEnumerator<MediaFrame> enumerator;

    public NextMediaFrameProvider(IEnumerable<MediaFrame> frames)
    {
        enumerator = frames.GetEnumerator();
        // Moves onto the first frame now, so HasMoreFrames is accurate before the first call.
        HasMoreFrames = enumerator.MoveNext();
    }

    public bool HasMoreFrames { get; private set; }

    /// <summary>Gets the next media frame or null if none exist.</summary>
    /// <remarks>Always call <see cref="HasMoreFrames"/> first.</remarks>
    /// <returns>The next media frame.</returns>
    public MediaFrame TryGetNextMediaFrame()
    {
        if (!HasMoreFrames)
        {
            return null;
        }

        var result = enumerator.Current;

        // Moves ahead only after Current has been read, so the returned frame is not lost.
        HasMoreFrames = enumerator.MoveNext();

        return result;
    }
}
