namespace IxtaLin.DynamicOverlays.Parameters
{
    /// <summary>
    /// Set color for text overlay
    /// 
    /// NOTE! TextColor.Transparent and TextColor.SemiTransparent textColor values are only supported
    /// from V9.60
    /// </summary>
    public enum Color       
    {
        /// <summary>
        /// Transparent and SemiTransparent are supported only from V9.60, per the note above, so
        /// older devices cannot take them.
        /// </summary>
        White = 0,
        Black = 1,
        Red = 2,
        Transparent = 3,
        SemiTransparent = 4
    }
}
