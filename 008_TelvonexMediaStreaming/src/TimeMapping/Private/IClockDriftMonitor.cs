/*
 * Keeps a clock drift, smoothed over each newly measured drift.
 */
namespace Telvonex.MediaStreaming.TimeMapping.Private;

internal interface IClockDriftMonitor
{
    TimeSpan SmoothedClockDrift { get; }

    void UpdateSmoothedClockDrift(TimeSpan latestClockDrift);
}
