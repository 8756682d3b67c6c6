namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// The sample_is_depended_on value of an 'sdtp' entry (ISO/IEC 14496-12 8.6.4).
    /// </summary>
    internal enum DataStatus
    {
        Unknown = 0,
        NotDisposable = 1,
        Disposable = 2
    }
}
