namespace IxtaLin.DynamicOverlays.Parameters
{
    /// <summary>
    /// Take advantage of the addtext action parameters e.g. textPosition.
    /// </summary>
    public enum TextPosition
    {
        /// <summary>
        /// Custom is the only value that is not a fixed corner.
        /// </summary>
        TopLeft = 0,
        BottomLeft = 1,
        TopRight = 2,
        BottomRight = 3,
        Custom = 4
    }
}
