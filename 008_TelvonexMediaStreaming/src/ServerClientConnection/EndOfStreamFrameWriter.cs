/*
 * Forwards media frames unchanged to a downstream filter and remembers whether an end-of-stream
 * frame has passed through. On Stop it writes one itself if none did, then stops the downstream
 * filter. Output can be assigned only once, and Start resets the flag before starting the
 * downstream filter.
 */
using System;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.ServerClientConnection;

/// <summary>
/// Filter that makes sure the end of media stream frame is always included, even in case of termination.
/// </summary>
public class EndOfStreamFrameWriter : IWriteFilter<MediaFrame>
{
    private IWriteFilter<MediaFrame> output;

    /// <summary>
    /// Reset by Start. Set by Write only after an end-of-stream frame was forwarded without
    /// throwing.
    /// </summary>
    private bool isEndOfStreamFrameWritten;

    public IWriteFilter<MediaFrame> Output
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

    public void Start()
    {
        isEndOfStreamFrameWritten = false;
        output.Start();
    }

    public void Stop()
    {
        if (!isEndOfStreamFrameWritten)
        {
            try
            {
                // A MediaException while writing the synthesized frame is only logged, so
                // output.Stop below still runs.
                output.Write(MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.None));
            }
            catch (MediaException e)
            {
                Log.Warn("Could not write end of stream frame: {0}", e.Message);
            }
        }

        output.Stop();
    }

    public void Write(MediaFrame mediaItem)
    {
        output.Write(mediaItem);

        if (mediaItem.MajorFormat == MajorFormat.EndOfStream)
        {
            isEndOfStreamFrameWritten = true;
        }
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(nameof(EndOfStreamFrameWriter), GetHashCode(), Output!.GetFilterInfo());
    }
}
