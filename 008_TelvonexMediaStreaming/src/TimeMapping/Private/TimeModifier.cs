/*
 * Write filter that shifts the start time of video, audio and application-data frames and forwards
 * all other frames unchanged. For each content frame, it asks the current strategy for an offset
 * and pushes that offset into the time adjuster only when it changed. It then writes a new frame
 * carrying the adjusted time. The wallclock mappers replace AdjustmentStrategy as mappings arrive.
 * The strategy starts as a fixed zero offset, and Output can be set only once and must be set
 * before Start.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.TimeMapping.Private;

internal class TimeModifier : ITimeModifier
{
    private readonly ILog log = Log.Create();
    private readonly ITimeAdjuster timeAdjuster;
    private ITimeAdjustmentStrategy adjustmentStrategy;
    private IWriteFilter<MediaFrame> output;

    /// <summary>
    /// The default adjuster works in UTC; the internal constructor lets a different adjuster be
    /// supplied.
    /// </summary>
    public TimeModifier() : this(new TimeAdjuster(DateTimeKind.Utc))
    {
    }

    internal TimeModifier(ITimeAdjuster timeAdjuster)
    {
        log.Debug("Constructing");
        this.timeAdjuster = timeAdjuster;
        AdjustmentStrategy = new FixedAdjustmentStrategy(TimeSpan.Zero);
    }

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

    public ITimeAdjustmentStrategy AdjustmentStrategy
    {
        get => adjustmentStrategy;
        set
        {
            Parameter.RequiresNotNull(value);
            adjustmentStrategy = value!;
        }
    }

    public void Start()
    {
        if (output == null)
        {
            throw new InvalidOperationException("Missing output filter.");
        }

        log.Debug("Start");
        output.Start();
    }

    public void Stop()
    {
        log.Debug("Stop");
        output.Stop();
    }

    public void Write(MediaFrame mediaItem)
    {
        Parameter.RequiresNotNull(mediaItem);

        log.Trace("Write {0}", mediaItem);

        // Non-content formats such as end-of-stream never consult the strategy, so an
        // InvalidAdjustmentStrategy does not block them.
        if (IsMediaContentFrame(mediaItem))
        {
            ApplyAdjustment(mediaItem);
            WriteMediaContentFrame(mediaItem);
        }
        else
        {
            output.Write(mediaItem);
        }
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(nameof(TimeModifier), GetHashCode(), Output!.GetFilterInfo());
    }

    private void ApplyAdjustment(MediaFrame mediaItem)
    {
        // Strategies can hold state; the gradual monotonic one advances on every call, so this
        // must run exactly once per content frame.
        var nextAdjustment = AdjustmentStrategy.GetNextAdjustment(mediaItem);

        if (timeAdjuster.Adjustment != nextAdjustment)
        {
            timeAdjuster.Adjustment = nextAdjustment;
        }
    }

    private static bool IsMediaContentFrame(MediaFrame mediaFrame)
    {
        switch (mediaFrame.MajorFormat)
        {
            case MajorFormat.Video:
            case MajorFormat.Audio:
            case MajorFormat.ApplicationData:
                return true;
            default:
                return false;
        }
    }

    private void WriteMediaContentFrame(MediaFrame mediaFrame)
    {
        var adjustedTime = timeAdjuster.GetAdjustedTime(mediaFrame.StartTime);

        // A new frame is built with the adjusted start time and the other fields copied, instead
        // of changing the incoming frame.
        var adjustedMediaFrame = new MediaFrame(mediaFrame.MajorFormat, mediaFrame.FrameType, mediaFrame.PreRoll,
            adjustedTime, mediaFrame.Data, mediaFrame.DigitalSignatureValidity);

        output.Write(adjustedMediaFrame);
    }
}
