namespace IxtaLin.VideoOutput
{
    /// <summary>
    /// What the video output shows: one source, a sequence of sources or a quad view (sent lowercased as the mode).
    /// </summary>
    public enum VideoOutputMode
    {
        VideoSource,
        Sequence,
        QuadView
    }
}
