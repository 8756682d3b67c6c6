namespace Telvonex.MediaStreaming;

/// <summary>
/// A filter that bytes are written to, a whole array or its first dataSize bytes.
/// </summary>
public interface IByteWriteFilter : IWriteFilter<byte[]>
{
    void Write(byte[] data, int dataSize);
}
