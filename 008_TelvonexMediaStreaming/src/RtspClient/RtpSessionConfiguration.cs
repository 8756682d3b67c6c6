/*
 * Carries read-only RTP session settings fixed by the constructor; FilterController passes the
 * same instance to both RtpPayloadDescription.Create and RtpFilterGroup.Create.
 */
using System;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtpSessionConfiguration
    {
        /// <summary>
        /// defaultVideoFrameRate stays null unless given, and the two subtype parameters default to
        /// DirectShowMediaSubtype.H264 and DirectShowMediaSubtype.Hevc, so callers pass them only
        /// to use a different mapping.
        /// </summary>
        public RtpSessionConfiguration(TimeSpan compensationThreshold, TimeSpan wallclockDriftTolerance, int maxRtpSequenceNumberGap, bool useCarelessMode, double? defaultVideoFrameRate = null,
            DirectShowMediaSubtype h264MediaSubtype = DirectShowMediaSubtype.H264,
            DirectShowMediaSubtype h265MediaSubtype = DirectShowMediaSubtype.Hevc)
        {
            this.CompensationThreshold = compensationThreshold;
            this.WallclockDriftTolerance = wallclockDriftTolerance;
            this.MaxRtpSequenceNumberGap = maxRtpSequenceNumberGap;
            this.UseCarelessMode = useCarelessMode;
            this.DefaultVideoFrameRate = defaultVideoFrameRate;
            this.H264MediaSubtype = h264MediaSubtype;
            this.H265MediaSubtype = h265MediaSubtype;
        }

        public TimeSpan CompensationThreshold { get; }

        public TimeSpan WallclockDriftTolerance { get; }

        public int MaxRtpSequenceNumberGap { get; }

        public bool UseCarelessMode { get; }

        /// <summary>
        /// Nullable, so null means no rate was supplied, which is different from a rate of zero.
        /// </summary>
        public double? DefaultVideoFrameRate { get; }

        public DirectShowMediaSubtype H264MediaSubtype { get; }

        public DirectShowMediaSubtype H265MediaSubtype { get; }
    }
}
