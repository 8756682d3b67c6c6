/*
 * Holds an immutable set of clock drift limits: a compensation threshold, a tolerance, a smoothing
 * factor and a wallclock drift tolerance. It also offers a shared Inactive instance whose three
 * spans are all TimeSpan.MaxValue.
 */
using System;

namespace Telvonex.MediaStreaming.RtspClient
{
    public class ClockDriftSettings
    {
        private readonly TimeSpan compensationThreshold;
        private readonly TimeSpan tolerance;
        private readonly double smoothingFactor;

        public ClockDriftSettings(
            TimeSpan compensationThreshold,
            TimeSpan tolerance,
            double smoothingFactor = 1.0,
            TimeSpan? wallclockDriftTolerance = null)
        {
            this.compensationThreshold = compensationThreshold;
            this.tolerance = tolerance;
            this.smoothingFactor = smoothingFactor;
            // A null tolerance becomes one second, so callers wanting the largest possible value
            // must pass TimeSpan.MaxValue explicitly, as Inactive does.
            this.WallclockDriftTolerance = wallclockDriftTolerance ?? TimeSpan.FromSeconds(1.0);
        }

        /// <summary>
        /// Built once and handed out by Inactive to every caller; sharing one instance works
        /// because nothing can change it after construction.
        /// </summary>
        private static readonly ClockDriftSettings InactiveSettings = new ClockDriftSettings(
            TimeSpan.MaxValue,
            TimeSpan.MaxValue,
            0.5,
            TimeSpan.MaxValue);

        public static ClockDriftSettings Inactive => InactiveSettings;

        public TimeSpan CompensationThreshold => this.compensationThreshold;

        public TimeSpan Tolerance => this.tolerance;

        public double SmoothingFactor => this.smoothingFactor;

        public TimeSpan WallclockDriftTolerance { get; }
    }
}
