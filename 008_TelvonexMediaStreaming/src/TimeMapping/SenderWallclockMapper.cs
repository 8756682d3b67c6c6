/*
 * Maps media time to wall-clock time, preferring the sender's clock over the receiver's. Content
 * frames throw until some mapping is applied. The first mapping without sender time sets a fixed
 * receiver offset. The first mapping with sender time, if its clock difference is within the
 * limit, sets the sender offset, either directly or as a per-frame glide when a receiver offset is
 * already active. Once any mapping with sender time has been handled, every later mapping is
 * ignored, even if that one was rejected.
 */
using System;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.TimeMapping.Private;

namespace Telvonex.MediaStreaming.TimeMapping;

public class SenderWallclockMapper : IWallclockTimeMapper
{
    private readonly ILog log = Log.Create();
    private readonly ITimeModifier timeModifier;
    private readonly TimeSpan maxAllowedWallclockDifference;
    private readonly TimeSpan gradualAdjustmentPerFrame;

    /// <summary>
    /// The offset in force from a fixed strategy: the receiver offset, or the sender offset when
    /// that was applied first.
    /// </summary>
    private TimeSpan initialAdjustment;
    private bool hasAppliedReceiverMapping;
    private bool hasAppliedSenderMapping;

    public SenderWallclockMapper(
        TimeSpan maxAllowedWallclockDifference,
        TimeSpan gradualAdjustmentPerFrame,
        IWriteFilter<MediaFrame> output
    ) : this(
        new TimeModifier
        {
            Output = output,
        },
        maxAllowedWallclockDifference,
        gradualAdjustmentPerFrame
    )
    {
    }

    internal SenderWallclockMapper(
        ITimeModifier timeModifier,
        TimeSpan maxAllowedWallclockDifference,
        TimeSpan gradualAdjustmentPerFrame)
    {
        this.timeModifier = timeModifier;
        this.maxAllowedWallclockDifference = maxAllowedWallclockDifference;
        this.gradualAdjustmentPerFrame = gradualAdjustmentPerFrame;

        OutputFilter = timeModifier;

        timeModifier.AdjustmentStrategy = new InvalidAdjustmentStrategy();
    }

    public IWriteFilter<MediaFrame> OutputFilter { get; }

    public void HandleMediaTimeMapping(MediaTimeMapping mapping)
    {
        if (hasAppliedSenderMapping)
        {
            return;
        }

        if (mapping.HasSenderTime)
        {
            log.Debug($"Got sender time mapping: {mapping}, " +
                      $"clocks differ {mapping.WallclockDifference.TotalMilliseconds} ms");
            ApplySenderTimeMapping(mapping);

            hasAppliedSenderMapping = true;
        }
        else
        {
            // Later mappings without sender time leave the existing receiver offset unchanged.
            if (!hasAppliedReceiverMapping)
            {
                log.Debug($"Got receiver time mapping: {mapping}");
                ApplyReceiverTimeMapping(mapping);

                hasAppliedReceiverMapping = true;
            }
        }
    }

    private void ApplyReceiverTimeMapping(MediaTimeMapping mapping)
    {
        log.Debug($"Setting adjustment for receiver time ({mapping.MediaToReceiverOffset})");
        initialAdjustment = mapping.MediaToReceiverOffset;
        timeModifier.AdjustmentStrategy = new FixedAdjustmentStrategy(initialAdjustment);
    }

    private void ApplySenderTimeMapping(MediaTimeMapping mapping)
    {
        // For example, receive 10:00:02 and sender 10:00:00.5 differ by 1.5 s. With a 1 s limit,
        // the sender time is not applied.
        if (IsWallclockDifferenceOutsideTolerance(mapping))
        {
            // This can happen for example if the receiver and sender have different times and no NTP server.
            log.Warn("Sender time will not be applied due to wall clocks difference " +
                     $"'{mapping.WallclockDifference}' higher than tolerance " +
                     $"'{maxAllowedWallclockDifference}'. ({mapping})");

            // Fall back to the receiver time.
            if (!hasAppliedReceiverMapping)
            {
                // An already active receiver offset is kept; otherwise this mapping's receive time
                // supplies it.
                ApplyReceiverTimeMapping(mapping);
            }

            return;
        }

        if (hasAppliedReceiverMapping)
        {
            log.Debug("Gradually changing adjustment to sender time by " +
                      $"{mapping.MediaToSenderOffset - initialAdjustment} from " +
                      $"{initialAdjustment} to {mapping.MediaToSenderOffset}.");

            // For example, a receiver offset of 2 s, a sender offset of 2.3 s and 10 ms per frame
            // yield 2.00, 2.01 and so on up to 2.30 s over 31 content frames, then 2.3 s from then
            // on. The strategy requires gradualAdjustmentPerFrame to be positive.
            timeModifier.AdjustmentStrategy = new GradualMonotonicAdjustmentStrategy(
                initialAdjustment,
                mapping.MediaToSenderOffset,
                gradualAdjustmentPerFrame
            );

            return;
        }

        log.Debug($"Setting adjustment for sender time ({mapping.MediaToSenderOffset})");
        initialAdjustment = mapping.MediaToSenderOffset;
        timeModifier.AdjustmentStrategy = new FixedAdjustmentStrategy(initialAdjustment);
    }

    private bool IsWallclockDifferenceOutsideTolerance(MediaTimeMapping mapping)
    {
        return mapping.WallclockDifference > maxAllowedWallclockDifference;
    }
}
