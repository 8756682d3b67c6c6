namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// IsDifferenceSample marks a non-sync sample; None is combined with other flags as a starting
/// value.
/// </summary>
[Flags]
internal enum SampleFlags
{
    // Used as base when setting flags
    None = 0x00000000,
    IsDifferenceSample = 0x00010000
}
