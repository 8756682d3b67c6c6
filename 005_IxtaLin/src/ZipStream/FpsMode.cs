namespace IxtaLin.ZipStream
{
    /// <summary>
    /// Zipstream FPS mode; UseGopMode where the device is too old to have an FPS mode of its own.
    /// </summary>
    public enum FpsMode
    {
        Unknown,
        None,
        Fixed,
        Dynamic,
        UseGopMode
    }
}
