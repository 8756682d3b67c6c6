namespace IxtaLin.ZipStream
{
    /// <summary>
    /// Zipstream GOP mode (None: not set by the caller; Unknown: a value the device sent that is not known).
    /// </summary>
    public enum GopMode
    {
        Unknown,
        None,
        Fixed,
        Dynamic
    }
}
