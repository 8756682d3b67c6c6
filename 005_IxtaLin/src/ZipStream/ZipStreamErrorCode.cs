namespace IxtaLin.ZipStream
{
    /// <summary>
    /// The error code a device's zipstream reply carries, as sent (no code is named by the library).
    /// </summary>
    public enum ZipStreamErrorCode
    {
    }
}
