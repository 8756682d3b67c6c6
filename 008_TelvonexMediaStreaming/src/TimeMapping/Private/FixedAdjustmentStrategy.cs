/*
 * Adjustment strategy that returns the same offset for every frame and ignores the frame itself.
 */
using System;

namespace Telvonex.MediaStreaming.TimeMapping.Private;

internal class FixedAdjustmentStrategy : ITimeAdjustmentStrategy
{
    public FixedAdjustmentStrategy(TimeSpan adjustment)
    {
        Adjustment = adjustment;
    }

    public TimeSpan Adjustment { get; }

    public TimeSpan GetNextAdjustment(MediaFrame frame)
    {
        return Adjustment;
    }
}
