namespace IxtaLin.VideoOutput
{
    /// <summary>
    /// Background colour of the video output's text overlay (names as the device sends them, case ignored).
    /// </summary>
    public enum OverlayBackgroundColor
    {
        Transparent,
        Black,
        White
    }
}
