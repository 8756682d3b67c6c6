namespace IxtaLin.VideoOutput
{
    /// <summary>
    /// Text colour of the video output's text overlay (names as the device sends them, case ignored).
    /// </summary>
    public enum OverlayTextColor
    {
        Black,
        White
    }
}
