/*
 * Serializes each media frame into a data span with the resolved byte format and writes it to a
 * downstream byte filter. Start and Stop only log and forward to that filter, making this the
 * inverse of MediaFrameStreamReader.
 */
using System;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.ServerClientConnection;

/// <summary>
/// Class that interprets a stream of MediaFrame objects and converts it into a raw byte stream.
/// </summary>
public class MediaFrameStreamWriter : IWriteFilter<MediaFrame>
{
    private readonly ILog log = Log.Create();
    private readonly IMediaFrameByteFormat mediaFrameByteFormat = TypeResolver.Resolve<IMediaFrameByteFormat>();
    /// <summary>
    /// Can be assigned only once. Write, Start and Stop use it without a null check.
    /// </summary>
    private IWriteFilter<DataSpan> output;

    public MediaFrameStreamWriter()
    {
        log.Debug("Constructor");
    }

    public IWriteFilter<DataSpan> Output
    {
        get => output;
        set
        {
            if (output is not null)
            {
                throw new InvalidOperationException("Output filter already set.");
            }

            output = value;
        }
    }

    public void Write(MediaFrame mediaItem)
    {
        log.Trace(mediaItem);
        output.Write(mediaFrameByteFormat.Serialize(mediaItem));
    }

    public void Start()
    {
        log.Debug("Start");
        output.Start();
    }

    public void Stop()
    {
        log.Debug("Stop");
        output.Stop();
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(nameof(MediaFrameStreamWriter), GetHashCode(), Output!.GetFilterInfo());
    }
}
