/*
 * Maps media time onto the receiver's local clock and follows clock drift. The first mapping fixes
 * the initial offset ReceiveTime − MediaTime. Each later mapping measures drift as the gap between
 * its receive time and media time plus that initial offset, and throws TimeMediaException if that
 * drift deviates from the smoothed drift by more than the tolerance. Otherwise it feeds the drift
 * monitor and moves the fixed adjustment to the initial offset plus the smoothed drift, but only
 * once that differs from the adjustment in use by at least the compensation threshold. Frames pass
 * through OutputFilter, the TimeModifier applying the adjustment.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.TimeMapping.Private;

namespace Telvonex.MediaStreaming.TimeMapping;

public class ReceiverWallclockMapper : IWallclockTimeMapper
{
    private readonly ILog log = Log.Create();
    private readonly IClockDriftMonitor clockDriftMonitor;
    private readonly ITimeModifier timeModifier;
    private readonly TimeSpan delayTolerance;
    private readonly TimeSpan compensationThreshold;

    private TimeSpan currentAdjustment;
    /// <summary>
    /// Null until the first mapping arrives. Its presence decides between first and updated
    /// handling.
    /// </summary>
    private TimeSpan? initialAdjustment;

    public ReceiverWallclockMapper(
        ClockDriftSettings clockDriftSettings,
        IWriteFilter<MediaFrame> output,
        bool requireMapping
    ) : this(
        new ClockDriftMonitor(clockDriftSettings.SmoothingFactor),
        new TimeModifier
        {
            Output = output,
        },
        clockDriftSettings.Tolerance,
        clockDriftSettings.CompensationThreshold,
        requireMapping
    )
    {
    }

    internal ReceiverWallclockMapper(
        IClockDriftMonitor clockDriftMonitor,
        ITimeModifier timeModifier,
        TimeSpan delayTolerance,
        TimeSpan compensationThreshold,
        bool requireMapping
    )
    {
        this.delayTolerance = delayTolerance;
        this.compensationThreshold = compensationThreshold;
        this.clockDriftMonitor = clockDriftMonitor;
        this.timeModifier = timeModifier;

        OutputFilter = timeModifier;

        // With requireMapping set, content frames throw until the first mapping arrives. Otherwise
        // they pass with the TimeModifier's initial zero offset.
        if (requireMapping)
        {
            timeModifier.AdjustmentStrategy = new InvalidAdjustmentStrategy();
        }
    }

    public IWriteFilter<MediaFrame> OutputFilter { get; }

    public void HandleMediaTimeMapping(MediaTimeMapping mapping)
    {
        if (!initialAdjustment.HasValue)
        {
            HandleFirstMapping(mapping);
        }
        else
        {
            HandleUpdatedMapping(mapping);
        }
    }

    private void HandleFirstMapping(MediaTimeMapping mapping)
    {
        initialAdjustment = mapping.MediaToReceiverOffset;
        log.Debug("receiveTime: '{1:HH:mm:ss.fffffff}', mediaTime: '{2:HH:mm:ss.fffffff}', offset: '{0}'",
            initialAdjustment, mapping.ReceiveTime, mapping.MediaTime);

        SetCurrentAdjustment(initialAdjustment.Value);
    }

    private void HandleUpdatedMapping(MediaTimeMapping mapping)
    {
        // For example, an initial offset of 2 s, media time 10:00:05 and receive time 10:00:07.03
        // give an expected 10:00:07 and a drift of 30 ms.
        var initialMapping = mapping.MediaTime + initialAdjustment!.Value;
        var clockDrift = mapping.ReceiveTime - initialMapping;

        // The sample is compared with the smoothed drift before that value is updated, and the
        // first comparison is against zero. A rejected sample throws out of HandleMediaTimeMapping
        // and never reaches the monitor.
        ThrowIfExcessiveClockDrift(clockDrift, mapping.ReceiveTime, initialMapping, mapping.MediaTime);

        clockDriftMonitor.UpdateSmoothedClockDrift(clockDrift);

        if (ShallUpdateClockDriftAdjustment())
        {
            SetCurrentAdjustment(clockDriftMonitor.SmoothedClockDrift + initialAdjustment.Value);
        }
    }

    private void ThrowIfExcessiveClockDrift(TimeSpan clockDrift, DateTime receiveTime, DateTime estimatedServerTime,
        DateTime mediaTime)
    {
        var deviation = GetClockDriftDeviation(clockDrift);
        if (deviation > delayTolerance)
        {
            throw new TimeMediaException($"Media streaming delay '{deviation}' is higher than the tolerance '{delayTolerance}'." +
                                         $" receiveTime: '{receiveTime:HH:mm:ss.fffffff}'," +
                                         $" estimatedServerTime: '{estimatedServerTime:HH:mm:ss.fffffff}'," +
                                         $" mediaTime: '{mediaTime:HH:mm:ss.fffffff}'"
            );
        }
    }

    private TimeSpan GetClockDriftDeviation(TimeSpan latestClockDrift)
    {
        var deviationTicks = latestClockDrift.Ticks - clockDriftMonitor.SmoothedClockDrift.Ticks;
        return TimeSpan.FromTicks(Math.Abs(deviationTicks));
    }

    private bool ShallUpdateClockDriftAdjustment()
    {
        // currentAdjustment − initialAdjustment is the drift already compensated. For example,
        // smoothed drift 12 ms, compensated 5 ms and threshold 5 ms give 7 ≥ 5, so the adjustment
        // becomes the initial offset plus 12 ms.
        var deviationTicks = clockDriftMonitor.SmoothedClockDrift.Ticks - (currentAdjustment.Ticks - initialAdjustment!.Value.Ticks);
        return Math.Abs(deviationTicks) >= compensationThreshold.Ticks;
    }

    private void SetCurrentAdjustment(TimeSpan adjustment)
    {
        currentAdjustment = adjustment;
        // Each change installs a new fixed strategy, so the next content frame jumps straight to
        // the new offset.
        timeModifier.AdjustmentStrategy = new FixedAdjustmentStrategy(currentAdjustment);
    }
}
