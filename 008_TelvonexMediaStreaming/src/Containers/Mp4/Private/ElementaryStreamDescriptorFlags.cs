namespace Telvonex.MediaStreaming.Containers.Mp4.Private;

/// <summary>
/// Bits of the ES descriptor flags byte; the low five bits hold the stream priority.
/// </summary>
[Flags]
internal enum ElementaryStreamDescriptorFlags
{
    OcrStreamFlag = 0b00100000, // ocrStreamFlag defined for future use, shall be zero
    UrlFlag = 0b01000000,
    StreamDependenceFlag = 0b10000000
}
