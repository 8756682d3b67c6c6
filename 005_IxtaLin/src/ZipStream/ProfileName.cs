namespace IxtaLin.ZipStream
{
    /// <summary>
    /// Zipstream profile.
    /// </summary>
    public enum ProfileName
    {
        Unknown,
        Classic,
        Storage
    }
}
