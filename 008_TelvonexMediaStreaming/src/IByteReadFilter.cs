namespace Telvonex.MediaStreaming;

/// <summary>
/// A filter that bytes are read from; a read of 0 bytes (or an empty array) ends the stream.
/// Every byte source can be asked to end or abort its stream.
/// </summary>
public interface IByteReadFilter : ISourceFilter
{
    int Read(byte[] buffer, int offset, int count);

    byte[] Read();
}
