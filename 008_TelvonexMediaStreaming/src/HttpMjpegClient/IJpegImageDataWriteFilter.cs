namespace Telvonex.MediaStreaming.HttpMjpegClient;

/// <summary>
/// An output filter for JPEG image data
/// </summary>
public interface IJpegImageDataWriteFilter : IWriteFilter
{
    /// <summary>
    /// Takes one complete JPEG image per call.
    /// </summary>
    void Write(byte[] jpegImageData);
}
