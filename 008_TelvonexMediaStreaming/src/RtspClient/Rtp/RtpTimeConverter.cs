/*
 * Converts 32-bit RTP timestamps into media DateTime values at a fixed clock rate. It works
 * relative to an anchor that pairs one RTP value with one media time. The anchor comes from the
 * constructor or from the first timestamp passed to GetMediaTime. Each call updates a wrap count
 * against the previous timestamp, so calls must follow stream order.
 */
using System;
using Telvonex.Core.Logging;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal class RtpTimeConverter : IRtpTimeConverter
    {
        private readonly ITimeSource timeSource;
        private readonly int rtpClockRate;
        private readonly DateTime mediaStartTime;
        private readonly DateTime receiverStartTime;
        private DateTime mappedMediaTime;
        private uint? mappedRtpTime;
        private uint? previousRtpTime;
        private long wrapsCount;
        private readonly ILog log = Log.Create();

        /// <summary>
        /// timeSource and mediaStartTime stay unset here and are never read, because mappedRtpTime
        /// already has a value.
        /// </summary>
        public RtpTimeConverter(int rtpClockRate, uint mappedRtpTime, DateTime mappedMediaTime)
        {
            this.rtpClockRate = rtpClockRate;
            this.mappedRtpTime = mappedRtpTime;
            this.mappedMediaTime = mappedMediaTime;
            previousRtpTime = mappedRtpTime;
        }

        public RtpTimeConverter(int rtpClockRate, DateTime mediaStartTime, DateTime receiverStartTime, ITimeSource timeSource)
        {
            this.rtpClockRate = rtpClockRate;
            this.mediaStartTime = mediaStartTime;
            this.receiverStartTime = receiverStartTime;
            this.timeSource = timeSource;

            mappedRtpTime = null;
            previousRtpTime = null;
        }

        public int RtpClockRate => rtpClockRate;

        public DateTime GetMediaTime(uint rtpTime)
        {
            SetTimeMappingIfEmpty(rtpTime);
            UpdateWrapsCount(rtpTime);

            // After one forward wrap, rtpTime 16 becomes 4294967312.
            var totalRtpTime = rtpTime + wrapsCount * 0x100000000;
            // Timestamps before the anchor clamp to it, so the result never precedes
            // mappedMediaTime.
            if (totalRtpTime < mappedRtpTime.Value)
            {
                totalRtpTime = mappedRtpTime.Value;
            }                

            // At rate 90000, a difference of 45000 gives 0.5 s.
            var relativeMediaTime = TimeSpan.FromTicks((long)((double)(totalRtpTime - (long)mappedRtpTime.Value) / rtpClockRate * TimeSpan.TicksPerSecond));
            var mediaTime = mappedMediaTime + relativeMediaTime;

            log.Trace("GetMediaTime(): rtpTime: {0}, totalRtpTime: {1}, relativeMediaTime: {2}, mediaTime: {3:dd:HH:mm:ss.fffffff}", rtpTime, totalRtpTime, relativeMediaTime, mediaTime);
            return mediaTime;
        }

        private void SetTimeMappingIfEmpty(uint rtpTime)
        {
            if (!mappedRtpTime.HasValue)
            {
                mappedRtpTime = rtpTime;
                previousRtpTime = rtpTime;
                // The anchor media time is mediaStartTime plus the receiver's elapsed time as read
                // from timeSource.
                mappedMediaTime = mediaStartTime +
                                  (timeSource.GetUtcTime() - receiverStartTime);
            }
        }

        private void UpdateWrapsCount(uint rtpTime)
        {
            if (rtpTime < previousRtpTime)
            {
                // 2^32 minus the backward step is the forward distance across zero. Previous
                // 0xFFFFFF00 then 16 gives 272, which is within half the range, so it counts as a
                // wrap.
                if (uint.MaxValue - (previousRtpTime.Value - rtpTime) + 1 <= 0x80000000) // Half of uint.MaxValue
                {
                    wrapsCount += 1;
                    log.Trace("Wraps count increased to {0}", wrapsCount);
                }
            }
            else if (rtpTime - previousRtpTime > 0x80000000) // Half of uint.MaxValue
            {
                // A forward step over half the range, e.g. 16 then 0xFFFFFF00, is read as a step
                // back across zero.
                wrapsCount -= 1;
                log.Trace("Wraps count decreased to {0}", wrapsCount);
            }

            previousRtpTime = rtpTime;
        }
    }
}
