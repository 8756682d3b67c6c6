/*
 * Holds what every depacketizer shares: the output filter, the major format, the time converter
 * and a clock-drift adjuster. Start checks that Output was set and then starts it; Stop and
 * GetFilterInfo pass straight through to Output. Subclasses implement Write and call
 * WriteMediaFrame. That method converts an RTP timestamp to media time, applies the drift
 * adjustment, and writes the data as a MediaFrame.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
    /// <summary>
    /// What the depacketizers share: the output filter, and writing a reassembled frame with its
    /// media time (the RTP time converted, then adjusted for clock drift).
    /// </summary>
    internal abstract class RtpDepacketizerBase : IRtpDepacketizer
    {
        private readonly ITimeAdjuster timeAdjuster;

        protected RtpDepacketizerBase(IRtpTimeConverter timeConverter, ITimeAdjuster timeAdjuster, MajorFormat majorFormat)
        {
            TimeConverter = timeConverter;
            this.timeAdjuster = timeAdjuster;
            MajorFormat = majorFormat;
        }

        public IRtpTimeConverter TimeConverter { get; }

        public MajorFormat MajorFormat { get; }

        public IWriteFilter<MediaFrame> Output { get; set; }

        /// <summary>
        /// Output must be assigned before Start. A missing filter becomes an
        /// InvalidOperationException here, before Output.Start is called.
        /// </summary>
        public virtual void Start()
        {
            if (Output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            Output.Start();
        }

        public virtual void Stop()
        {
            Output.Stop();
        }

        public abstract void Write(RtpPacket mediaItem);

        public virtual FilterInfo GetFilterInfo() => new FilterInfo(GetType().Name, GetHashCode(), Output.GetFilterInfo());

        protected void WriteMediaFrame(DataSpan data, FrameType frameType, uint rtpTimestamp)
        {
            // Conversion to media time comes first and drift adjustment second; the adjuster works
            // on the converted time.
            WriteMediaFrame(data, frameType, timeAdjuster.GetAdjustedTime(TimeConverter.GetMediaTime(rtpTimestamp)));
        }

        /// <summary>
        /// This overload skips both conversions, for callers that already hold the frame's start
        /// time.
        /// </summary>
        protected void WriteMediaFrame(DataSpan data, FrameType frameType, DateTime startTime)
        {
            Output.Write(new MediaFrame(MajorFormat, frameType, false, startTime, data));
        }
    }
}
