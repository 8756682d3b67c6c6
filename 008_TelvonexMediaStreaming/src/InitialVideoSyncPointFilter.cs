using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using System;

namespace Telvonex.MediaStreaming
{
  /// <summary>
  /// Drops video frames until a video frame with sync point is encountered and then starts
  /// passing all video frames. All other frames are passed.
  /// </summary>
  public class InitialVideoSyncPointFilter : IWriteFilter<MediaFrame>
  {
    private IWriteFilter<MediaFrame> output;
    private bool videoSyncPointReceived;

    /// <summary>
    /// Gets or sets the next filter in the pipeline.
    /// </summary>
    public IWriteFilter<MediaFrame> Output
    {
      get => output;
      set
      {
        if (output != null)
        {
          throw new InvalidOperationException("Output filter already set.");
        }

        output = value;
      }
    }

    /// <summary>
    /// Starts the filter.
    /// </summary>
    public void Start()
    {
      if (output == null)
      {
        throw new InvalidOperationException("Missing output filter.");
      }

      Log.Debug("Start");

      // Reset so that a restart drops video again until a new sync point arrives.
      videoSyncPointReceived = false;
      output.Start();
    }

    /// <summary>
    /// Stops the filter.
    /// </summary>
    public void Stop()
    {
      Log.Debug("Stop");

      output.Stop();
    }

    /// <summary>
    /// Writes a media item to the pipeline.
    /// </summary>
    /// <param name="mediaItem">Input provider object to write.</param>
    public void Write(MediaFrame mediaItem)
    {
      // A null frame is rejected before any state changes.
      Parameter.RequiresNotNull(mediaItem);

      // Non-video frames pass even before the first sync point, so they may reach downstream ahead
      // of any video.
      if (!videoSyncPointReceived && mediaItem.MajorFormat == MajorFormat.Video)
      {
        if (mediaItem.IsSyncPoint)
        {
          // Set once. After it, every video frame passes whatever its sync point flag.
          videoSyncPointReceived = true;
          output.Write(mediaItem);
        }
        else
        {
          Log.Debug("Ignoring initial video frame with sync point flag false.");
        }
      }
      else
      {
        output.Write(mediaItem);
      }
    }

    /// <summary>
    /// Gets the filter information.
    /// </summary>
    /// <returns>The filter information.</returns>
    public FilterInfo GetFilterInfo()
    {
      return new FilterInfo(@"InitialVideoSyncPointFilter", this.GetHashCode(), Output.GetFilterInfo());
    }
  }
}
