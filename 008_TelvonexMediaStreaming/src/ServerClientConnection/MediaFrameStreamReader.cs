/*
 * Turns bytes from an input filter into media frames. Read hands the resolved byte-format
 * deserializer the DataProvider callback. Each time the deserializer asks for a length, the
 * callback reads that many bytes from the input filter. Input can be assigned only once, and Start
 * throws if it was never set.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.ServerClientConnection;

/// <summary>
/// Class that interprets a stream of bytes and converts it into a stream of MediaFrame objects.
/// </summary>
public class MediaFrameStreamReader : IMediaFrameReader
{
    private readonly ILog log = Log.Create();
    /// <summary>
    /// Resolved once per instance when the object is constructed. MediaFrameStreamWriter resolves
    /// the same interface for the opposite direction.
    /// </summary>
    private readonly IMediaFrameByteFormat mediaFrameByteFormat = TypeResolver.Resolve<IMediaFrameByteFormat>();
    private IDataSpanReadFilter input;

    public MediaFrameStreamReader()
    {
        log.Debug("Constructor");
    }

    public IDataSpanReadFilter Input
    {
        get => input;
        set
        {
            if (input is not null)
            {
                throw new InvalidOperationException("Input filter already set.");
            }

            input = value;
        }
    }

    public void Start()
    {
        if (input == null)
        {
            throw new InvalidOperationException("Missing input filter.");
        }

        log.Debug("Start");
        input.Start();
    }

    public MediaFrame Read()
    {
        return mediaFrameByteFormat.Deserialize(DataProvider);
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(
            nameof(MediaFrameStreamReader),
            GetHashCode(),
            Input!.GetFilterInfo()
        );
    }

    /// <summary>
    /// Lengths above uint.MaxValue are rejected with GeneralMediaException because the input
    /// filter's Read takes a uint. For example, 4294967295 is passed through, while 4294967296
    /// throws.
    /// </summary>
    private DataSpan DataProvider(ulong length)
    {
        if (length > uint.MaxValue)
        {
            throw new GeneralMediaException("Implementation does not support providing data of length " +
                                            $"larger than: {uint.MaxValue}. Length: {length}");
        }

        return input.Read((uint)length);
    }
}
