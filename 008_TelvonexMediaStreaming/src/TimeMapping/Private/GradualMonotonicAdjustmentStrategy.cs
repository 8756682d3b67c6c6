/*
 * Adjustment strategy that moves the offset from From toward To by a fixed step on each call,
 * which means once per media content frame in TimeModifier, and then holds To. The step's sign
 * follows the direction of change. The last step is clamped so that To is hit exactly and never
 * overshot.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.TimeMapping.Private;

internal class GradualMonotonicAdjustmentStrategy : ITimeAdjustmentStrategy
{
    private readonly long adjustmentStep;
    private readonly long finalAdjustment;
    private long nextAdjustment;

    public GradualMonotonicAdjustmentStrategy(TimeSpan from, TimeSpan to, TimeSpan adjustmentPerFrame)
    {
        Parameter.Requires(adjustmentPerFrame > TimeSpan.Zero);

        nextAdjustment = from.Ticks;
        finalAdjustment = to.Ticks;
        // When to equals from, the negative step is never used, because nextAdjustment already
        // equals finalAdjustment and is never updated.
        adjustmentStep = to.Ticks > from.Ticks
            ? adjustmentPerFrame.Ticks
            : -adjustmentPerFrame.Ticks;

        From = from;
        To = to;
        AdjustmentPerFrame = adjustmentPerFrame;

        Log.Debug($"Adjusting from {From} to {To} by {AdjustmentPerFrame} per frame");
    }

    public TimeSpan From { get; }

    public TimeSpan To { get; }

    public TimeSpan AdjustmentPerFrame { get; }

    public TimeSpan GetNextAdjustment(MediaFrame frame)
    {
        // Returns the current value before advancing, so the first frame gets From. For example,
        // from 0 to 25 ms in 10 ms steps yields 0, 10, 20, 25, 25 and so on.
        var result = TimeSpan.FromTicks(nextAdjustment);

        if (nextAdjustment != finalAdjustment)
        {
            UpdateNextAdjustment();
        }

        return result;
    }

    private void UpdateNextAdjustment()
    {
        if (IsNextAdjustmentFinal())
        {
            nextAdjustment = finalAdjustment;
            Log.Debug($"Next adjustment is final: {TimeSpan.FromTicks(nextAdjustment)}");
        }
        else
        {
            nextAdjustment += adjustmentStep;
        }
    }

    private bool IsNextAdjustmentFinal()
    {
        return (adjustmentStep < 0 && nextAdjustment + adjustmentStep <= finalAdjustment)
               || (adjustmentStep > 0 && nextAdjustment + adjustmentStep >= finalAdjustment);
    }
}
