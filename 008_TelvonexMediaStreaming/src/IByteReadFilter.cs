namespace Telvonex.MediaStreaming;

/// <summary>
/// A filter that bytes are read from; a read of 0 bytes (or an empty array) ends the stream.
/// </summary>
public interface IByteReadFilter : IBaseFilter
{
    int Read(byte[] buffer, int offset, int count);

    byte[] Read();
}
