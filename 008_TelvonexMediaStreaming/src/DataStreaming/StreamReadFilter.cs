using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.DataStreaming;

/// <summary>
/// Adapts a plain Stream to IByteReadFilter; Start, EndStreaming and AbortStreaming do nothing and
/// leave the stream as it is.
/// </summary>
public class StreamReadFilter : IByteReadFilter
{
    private readonly Stream source;

    public StreamReadFilter(Stream source)
    {
        this.source = source;
    }


    public void Start()
    {
    }

    /// <remarks>
    /// <inheritdoc />
    /// <para>
    /// If the end of the stream is reached, the method will return 0.
    /// </para>
    /// </remarks>
    /// <exception cref="GeneralMediaException"></exception>
    public int Read(byte[] buffer, int offset, int count)
    {
        try
        {
            // May return fewer bytes than count; callers must loop if they need an exact amount.
            return source.Read(buffer, offset, count);
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // Non-fatal failures are rewrapped so callers only see the media exception type.
            throw new GeneralMediaException("Failed to read data from stream", e);
        }
    }

    public byte[] Read()
    {
        // Returns only the bytes actually read (up to 65,536); an empty array means the end of the stream.
        var data = new byte[65_536];
        var read = Read(data, 0, data.Length);
        Array.Resize(ref data, read);
        return data;
    }

    public void EndStreaming()
    {
    }

    public void AbortStreaming()
    {
    }

    public FilterInfo GetFilterInfo() => new("StreamReadFilter", GetHashCode());
}
