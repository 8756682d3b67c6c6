/*
 * Passes media frames to an output filter while forcing start times to strictly increase per major
 * format. Only ApplicationData, Audio and Video are tracked; frames of other formats go through
 * unchanged. For a tracked format, a frame whose time is not after the last written time of that
 * format gets that time plus one tick, and the optional callback is told. Output is set once,
 * Start must come before Write, and the last written times are kept across Stop and Start.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming;

/// <summary>
///     Class to ensure increasing time.
///     Will move the media frame time forward one tick at a time until a time after the latest written frame is achieved.
/// </summary>
[PublicAPI]
public class EnsureIncreasingTimeFilter : IEnsureIncreasingTimeFilter
{
    /// <summary>
    /// A null value means nothing of that format has been written yet, so the first frame keeps its
    /// own time.
    /// </summary>
    private readonly Dictionary<MajorFormat, DateTime?> latestWriteTimes = new Dictionary<MajorFormat, DateTime?>
    {
        {MajorFormat.ApplicationData, null},
        {MajorFormat.Audio, null},
        {MajorFormat.Video, null}
    };

    private readonly Action<MediaFrame, DateTime, DateTime> onTimeModified;
    private readonly ILog log = Log.Create();

    private IWriteFilter<MediaFrame> output;
    private bool isStarted;

    ///     Constructor.
    /// <param name="onTimeModified">If increasing time is modified, this method is called to document this.</param>
    public EnsureIncreasingTimeFilter(Action<MediaFrame, DateTime, DateTime> onTimeModified = null)
    {
        this.onTimeModified = onTimeModified;
    }

    /// <summary>
    ///     Get and set the output filter.
    /// </summary>
    public IWriteFilter<MediaFrame> Output
    {
        get => output;
        set
        {
            Parameter.RequiresNotNull(value);
            Asserter.Requires(output == null, "Output filter already set.");

            output = value;
        }
    }

    /// <inheritdoc cref="IWriteFilter{TMediaItem}.Write"/>
    public void Write(MediaFrame mediaItem)
    {
        Parameter.RequiresNotNull(mediaItem);
        Asserter.Requires(isStarted);
        Asserter.Requires(output != null, "Missing output filter.");

        if (latestWriteTimes.ContainsKey(mediaItem.MajorFormat))
        {
            // Stored before the write, so the next frame of this format is compared with this
            // possibly adjusted time.
            latestWriteTimes[mediaItem.MajorFormat] = GetIncreasingTime(mediaItem);
            // Only a changed time builds a new frame that copies the other fields; otherwise the
            // original instance is forwarded.
            if (latestWriteTimes[mediaItem.MajorFormat] != mediaItem.StartTime)
            {
                mediaItem = new MediaFrame(
                    mediaItem.MajorFormat,
                    mediaItem.FrameType,
                    mediaItem.PreRoll,
                    latestWriteTimes[mediaItem.MajorFormat].Value,
                    mediaItem.Data,
                    mediaItem.DigitalSignatureValidity);
            }
        }

        log.Trace(mediaItem);
        output.Write(mediaItem);
    }

    /// <inheritdoc cref="IWriteFilter.Start"/>
    public void Start()
    {
        Asserter.Requires(output != null, "Missing output filter.");

        log.Debug(nameof(Start));
        isStarted = true;
        output.Start();
    }

    /// <inheritdoc cref="IWriteFilter.Stop"/>
    public void Stop()
    {
        Asserter.Requires(output != null, "Missing output filter.");

        log.Debug(nameof(Stop));
        isStarted = false;
        output.Stop();
    }

    /// <inheritdoc cref="IBaseFilter.GetFilterInfo"/>
    public FilterInfo GetFilterInfo()
    {
        return
            new FilterInfo(
                nameof(EnsureIncreasingTimeFilter),
                GetHashCode(),
                new Dictionary<string, string> {{nameof(onTimeModified), $"{onTimeModified}"}},
                Output.GetFilterInfo());
    }

    private DateTime GetIncreasingTime(MediaFrame mediaFrame)
    {
        if (latestWriteTimes[mediaFrame.MajorFormat].HasValue)
        {
            // Equal times count too. Example: if the last video time is 12:00:00.0000000, a frame
            // at 11:59:59 or at 12:00:00 gets 12:00:00.0000001, and a run of such frames advances
            // one tick each.
            if (mediaFrame.StartTime <= latestWriteTimes[mediaFrame.MajorFormat].Value)
            {
                var newTime = latestWriteTimes[mediaFrame.MajorFormat].Value.AddTicks(1);
                // The callback gets the frame with its original time, the previous latest time and
                // the new time.
                onTimeModified?.Invoke(mediaFrame, latestWriteTimes[mediaFrame.MajorFormat].Value, newTime);
                log.Trace(
                    $"Increasing time {mediaFrame.StartTime:HH:mm:ss.fffffff}. Adding a tick. MajorFormat: {mediaFrame.MajorFormat}");
                return newTime;
            }
        }

        return mediaFrame.StartTime;
    }
}
