/*
 * Adjustment strategy that moves the offset linearly from From to To over media time rather than
 * per frame. The first frame fixes the interval start at its StartTime and the interval length at
 * |To − From| / AdjustmentShiftPerSecond seconds. Frames at or before the start get From, and
 * frames at or after the end get To. Frames in between get From plus the same fraction of the
 * total shift as their position within the interval.
 */
using System;

namespace Telvonex.MediaStreaming.TimeMapping.Private;

internal class GradualRelativeAdjustmentStrategy : ITimeAdjustmentStrategy
{
    private readonly TimeSpan totalAdjustmentShift;
    /// <summary>
    /// Set by the first frame only, so the interval is never recomputed for later frames.
    /// </summary>
    private bool hasAdjustmentShiftInterval;
    private TimeSpan adjustmentShiftInterval;
    private DateTime adjustmentShiftIntervalStart;
    private DateTime adjustmentShiftIntervalEnd;

    public GradualRelativeAdjustmentStrategy(TimeSpan from, TimeSpan to, TimeSpan adjustmentShiftPerSecond)
    {
        From = from;
        To = to;
        AdjustmentShiftPerSecond = adjustmentShiftPerSecond;

        totalAdjustmentShift = to - from;
    }

    public TimeSpan From { get; }

    public TimeSpan To { get; }

    public TimeSpan AdjustmentShiftPerSecond { get; }

    public TimeSpan GetNextAdjustment(MediaFrame frame)
    {
        if (!hasAdjustmentShiftInterval)
        {
            SetAdjustmentShiftInterval(frame);
        }

        return CalculateNextAdjustment(frame);
    }

    private void SetAdjustmentShiftInterval(MediaFrame frame)
    {
        adjustmentShiftInterval = CalculateAdjustmentShiftInterval();

        adjustmentShiftIntervalStart = frame.StartTime;
        adjustmentShiftIntervalEnd = frame.StartTime.Add(adjustmentShiftInterval);

        hasAdjustmentShiftInterval = true;
    }

    private TimeSpan CalculateAdjustmentShiftInterval()
    {
        // For example, From 0 and To 2 s at 0.5 s per second gives 2 / 0.5 = 4, and times 1e7
        // ticks per second gives a 4 s interval. Duration keeps the interval positive when the
        // shift goes down.
        return TimeSpan.FromTicks((long)(Divide(totalAdjustmentShift, AdjustmentShiftPerSecond) * 1e7)).Duration();
    }

    private TimeSpan CalculateNextAdjustment(MediaFrame frame)
    {
        // The end check comes first. When From equals To, the interval has zero length, so every
        // frame resolves to From or To, which are equal, before any division.
        if (IsMediaFrameAfterAdjustmentShiftInterval(frame))
        {
            return To;
        }

        if (IsMediaFrameBeforeAdjustmentShiftInterval(frame))
        {
            return From;
        }

        // Continuing the example, a frame 1 s after the start gives a factor of 0.25 and therefore
        // From + 0.5 s.
        return From + CalculateRelativeAdjustmentShift(frame.StartTime);
    }

    private bool IsMediaFrameAfterAdjustmentShiftInterval(MediaFrame frame)
    {
        return frame.StartTime >= adjustmentShiftIntervalEnd;
    }

    private bool IsMediaFrameBeforeAdjustmentShiftInterval(MediaFrame frame)
    {
        return frame.StartTime <= adjustmentShiftIntervalStart;
    }

    private TimeSpan CalculateRelativeAdjustmentShift(DateTime mediaFrameStartTime)
    {
        var factor = Divide(mediaFrameStartTime - adjustmentShiftIntervalStart, adjustmentShiftInterval);
        return Multiply(totalAdjustmentShift, factor);
    }

    private static TimeSpan Multiply(TimeSpan timeSpan, double factor)
    {
        // The cast to long truncates toward zero, dropping fractional ticks.
        return TimeSpan.FromTicks((long)(timeSpan.Ticks * factor));
    }

    private static double Divide(TimeSpan timeSpan1, TimeSpan timeSpan2)
    {
        return timeSpan1.Ticks / (double)timeSpan2.Ticks;
    }
}
