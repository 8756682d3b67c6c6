namespace IxtaLin.Ptz
{
    /// <summary>
    /// Autofocus switched on or off.
    /// </summary>
    public enum AutoFocusOnOff
    {
        On,
        Off
    }
}
