namespace Telvonex.MediaStreaming
{
    using System;
    using Telvonex.Core.Logging;
    using Telvonex.MediaStreaming.RtspClient;

    /// <summary>
    /// Monitors the client device's estimated local server time and sets it for use on a time modifier.
    /// </summary>
    public class ServerTimeMonitor : IServerTimeMonitor
    {
        private readonly IClockDriftMonitor clockDriftMonitor;
        private readonly ITimeModifier timeModifier;
        private readonly TimeSpan delayTolerance;
        private readonly TimeSpan compensationThreshold;
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Set once from the first frame and never changed afterwards; null until the first call to
        /// UpdateMediaTime.
        /// </summary>
        private TimeSpan? offset;

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerTimeMonitor"/> class.
        /// </summary>
        /// <param name="clockDriftSettings">The settings object that defines the smoothing factor, threshold and tolerance.</param>
        /// <param name="timeModifier">The time modifier.</param>
        public ServerTimeMonitor(ClockDriftSettings clockDriftSettings, ITimeModifier timeModifier)
            : this(new ClockDriftMonitor(clockDriftSettings.SmoothingFactor), timeModifier, clockDriftSettings.Tolerance, clockDriftSettings.CompensationThreshold)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServerTimeMonitor"/> class.
        /// </summary>
        /// <param name="clockDriftMonitor">The clock drift monitor.</param>
        /// <param name="timeModifier">The time modifier.</param>
        /// <param name="delayTolerance">The tolerance for the streaming delay.</param>
        /// <param name="compensationThreshold">The clock drift compensation threshold.</param>
        internal ServerTimeMonitor(IClockDriftMonitor clockDriftMonitor, ITimeModifier timeModifier, TimeSpan delayTolerance, TimeSpan compensationThreshold)
        {
            this.log.Debug("Constructing");

            this.clockDriftMonitor = clockDriftMonitor;
            this.timeModifier = timeModifier;
            this.delayTolerance = delayTolerance;
            this.compensationThreshold = compensationThreshold;
        }

        /// <inheritdoc />
        public void UpdateMediaTime(DateTime mediaTime, DateTime receiveTime)
        {
            // The first frame fixes the offset, so its drift is zero. For example, receiveTime
            // 10:00:02 and mediaTime 10:00:00 give an offset of 2 s, and the adjustment starts at
            // 2 s.
            if (!this.offset.HasValue)
            {
                this.offset = receiveTime - mediaTime;
                this.log.Debug("receiveTime: '{1:HH:mm:ss.fffffff}', mediaTime: '{2:HH:mm:ss.fffffff}', offset: '{0}'", this.offset, receiveTime, mediaTime);
                this.timeModifier.Adjustment = this.offset.Value;
            }

            // The drift is measured against the first-frame offset. If a later frame has mediaTime
            // 10:00:05 and arrives at 10:00:07.3, the estimated time is 10:00:07 and the drift is
            // 0.3 s.
            var estimatedServerTime = mediaTime + this.offset.Value;
            var clockDrift = receiveTime - estimatedServerTime;

            // This check runs before the smoothed value is updated, so the deviation is taken
            // against the previous smoothed drift and an outlier cannot pull the baseline toward
            // itself before being tested.
            this.ThrowIfExcessiveClockDrift(clockDrift, receiveTime, estimatedServerTime, mediaTime);
            this.clockDriftMonitor.UpdateSmoothedClockDrift(clockDrift);

            // The adjustment is only rewritten once the smoothed drift has moved far enough from
            // the compensation already applied, so small jitter does not keep shifting the output
            // timestamps.
            if (this.ShallUpdateClockDriftAdjustment())
            {
                this.timeModifier.Adjustment = this.clockDriftMonitor.SmoothedClockDrift + this.offset.Value;
            }
        }

        private void ThrowIfExcessiveClockDrift(TimeSpan clockDrift, DateTime receiveTime, DateTime estimatedServerTime, DateTime mediaTime)
        {
            var clockDriftDeviation = this.GetClockDriftDeviation(clockDrift);
            if (clockDriftDeviation > this.delayTolerance)
            {
                throw new MediaException("Media streaming delay '{0}' is higher than the tolerance '{1}'. receiveTime: '{2:HH:mm:ss.fffffff}', estimatedServerTime: '{3:HH:mm:ss.fffffff}', mediaTime: '{4:HH:mm:ss.fffffff}'", clockDriftDeviation, this.delayTolerance, receiveTime, estimatedServerTime, mediaTime);
            }
        }

        /// <summary>
        /// This is the absolute difference between the latest drift and the smoothed drift. A drift
        /// of 0.3 s against a smoothed 0.1 s gives 0.2 s, whichever sign the difference has.
        /// </summary>
        private TimeSpan GetClockDriftDeviation(TimeSpan latestClockDrift)
        {
            return TimeSpan.FromTicks(Math.Abs((latestClockDrift - this.clockDriftMonitor.SmoothedClockDrift).Ticks));
        }

        private bool ShallUpdateClockDriftAdjustment()
        {
            // The adjustment minus the offset is the drift compensation currently in force. With a
            // smoothed drift of 0.25 s and an adjustment equal to offset + 0.1 s, the gap is 0.15
            // s, which is compared to the threshold. This relies on the offset having been set
            // first.
            return Math.Abs((this.clockDriftMonitor.SmoothedClockDrift - (this.timeModifier.Adjustment - this.offset.Value)).Ticks) >= this.compensationThreshold.Ticks;
        }
    }
}
