/*
 * Turns RTP timestamps that arrive with wallclock times into adjusted media times and tracks clock
 * drift between the two. Each call converts the RTP value through the converter and lets the
 * wallclock mapping latch its first pair. It then compares the wallclock-derived media time with
 * the RTP one and may replace the adjuster's offset before the adjuster produces the returned
 * time. A drift change below compensationThreshold is ignored, one at or above it is applied, and
 * one at or above wallclockDriftTolerance raises TimeMediaException.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal class RtpTimeMonitor
    {
        private readonly IRtpTimeConverter rtpTimeConverter;
        private readonly ITimeAdjuster timeAdjuster;
        private readonly IWallclockMediaTimeMapping wallclockMediaTimeMapping;
        private readonly TimeSpan compensationThreshold;
        private readonly TimeSpan wallclockDriftTolerance;
        private readonly ILog log = Log.Create();

        public RtpTimeMonitor(IRtpTimeConverter rtpTimeConverter, 
            ITimeAdjuster timeAdjuster, 
            IWallclockMediaTimeMapping wallclockMediaTimeMapping,
            TimeSpan compensationThreshold,
            TimeSpan wallclockDriftTolerance)
        {
            log.Debug("Creating instance");
            this.rtpTimeConverter = rtpTimeConverter;
            this.timeAdjuster = timeAdjuster;
            this.wallclockMediaTimeMapping = wallclockMediaTimeMapping;
            this.compensationThreshold = compensationThreshold;
            this.wallclockDriftTolerance = wallclockDriftTolerance;
        }

        public DateTime ReceiveWallclockTimeMapping(uint rtpTime, DateTime wallclockTime)
        {
            var rtpMediaTime = rtpTimeConverter.GetMediaTime(rtpTime);
            // The adjustment is updated first so the returned time already uses the newest drift.
            UpdateAdjustment(wallclockTime, rtpMediaTime, rtpTime);
            return timeAdjuster.GetAdjustedTime(rtpMediaTime);
        }

        private void UpdateAdjustment(DateTime wallclockTime, DateTime rtpMediaTime, uint rtpTime)
        {
            DateTime? wallclockMediaTime = GetWallclockMediaTime(wallclockTime, rtpMediaTime);
            log.Trace("wallclockTime: {0:HH:mm:ss.fffffff}, " +
                "rtpMediaTime: {1:HH:mm:ss.fffffff} ({2}), " +
                "wallclockMediaTime: {3:HH:mm:ss.fffffff}", wallclockTime, rtpMediaTime, rtpTime, wallclockMediaTime);

            if (wallclockMediaTime.HasValue)
            {
                // Positive when wallclock runs ahead of RTP time. With WallclockMediaTimeMapping,
                // the first call yields zero drift because its offset was taken from this same
                // pair.
                var clockDrift = wallclockMediaTime.Value - rtpMediaTime;
                if (ShallUpdateClockDriftAdjustment(clockDrift))
                {
                    timeAdjuster.Adjustment = clockDrift;
                }
            }
        }

        private DateTime? GetWallclockMediaTime(DateTime wallclockTime, DateTime rtpMediaTime)
        {
            wallclockMediaTimeMapping.OfferMapping(wallclockTime, rtpMediaTime);
            return wallclockMediaTimeMapping.GetMediaTime(wallclockTime);
        }

        private bool ShallUpdateClockDriftAdjustment(TimeSpan clockDrift)
        {
            // Example: adjustment 20 ms and new drift 5 ms give 15 ms. With threshold 10 ms and
            // tolerance 1 s, the adjustment becomes 5 ms.
            var adjustmentDifference = 
                TimeSpan.FromTicks(Math.Abs((clockDrift - timeAdjuster.Adjustment).Ticks));
            // Tolerance is checked before the threshold, so an excessive change throws instead of
            // being applied.
            ThrowIfExcessiveDrift(adjustmentDifference);
            return adjustmentDifference >= compensationThreshold;
        }

        private void ThrowIfExcessiveDrift(TimeSpan adjustmentDifference)
        {
            if (adjustmentDifference >= wallclockDriftTolerance)
            {
                throw new TimeMediaException("The drift between RTP time and wallclock in RTCP Sender Report changed more than" +
                    $" tolerated. Clock drift change: {adjustmentDifference}, tolerance: ({wallclockDriftTolerance})");
            }
        }
    }
}
