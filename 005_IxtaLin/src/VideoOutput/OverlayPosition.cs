namespace IxtaLin.VideoOutput
{
    /// <summary>
    /// Position of the video output's text overlay (names as the device sends them, case ignored).
    /// </summary>
    public enum OverlayPosition
    {
        Top,
        Bottom
    }
}
