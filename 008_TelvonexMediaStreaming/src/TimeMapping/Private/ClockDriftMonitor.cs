/*
 * Keeps an exponentially smoothed clock drift that starts at zero. Each update weights the new
 * sample by smoothingFactor and the previous value by 1 − smoothingFactor.
 */
using System;

namespace Telvonex.MediaStreaming.TimeMapping.Private;

internal class ClockDriftMonitor : IClockDriftMonitor
{
    private readonly double smoothingFactor;

    public ClockDriftMonitor(double smoothingFactor)
    {
        this.smoothingFactor = smoothingFactor;
    }

    public TimeSpan SmoothedClockDrift { get; private set; }

    public void UpdateSmoothedClockDrift(TimeSpan latestClockDrift)
    {
        SmoothedClockDrift = CalculateSmoothedClockDrift(latestClockDrift);
    }

    private TimeSpan CalculateSmoothedClockDrift(TimeSpan latestClockDrift)
    {
        var alpha = 1 - smoothingFactor;
        double previouslySmoothed = alpha * SmoothedClockDrift.Ticks;

        var beta = smoothingFactor;
        double gradientToAdd = beta * latestClockDrift.Ticks;

        // For example, factor 0.1 with a previous value of 100 ticks and a latest value of 200
        // ticks gives 0.9·100 + 0.1·200 = 110 ticks. The sum is rounded to whole ticks.
        return new TimeSpan(Convert.ToInt64(Math.Round(previouslySmoothed + gradientToAdd)));
    }
}
