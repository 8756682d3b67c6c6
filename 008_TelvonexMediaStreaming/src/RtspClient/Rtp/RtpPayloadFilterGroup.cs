/*
 * Builds and runs the receive path of one RTP stream carried inside the RTSP connection. Create
 * makes a time converter, a clock-drift adjuster and a wallclock mapping, and hands the same
 * adjuster and mapping to both the depacketizer and the RTP time monitor. It also chains the RTP
 * packet parser into the depacketizer. Start attaches handlers to the parsers' events and then
 * registers both parsers with the RTSP stream parser by channel number; Stop undoes these steps in
 * reverse. RTP packets and RTCP sender reports feed the transport control, sender reports also
 * refresh the media time mapping, and an RTCP BYE marks the session closed.
 */
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.RtspClient.Rtcp;
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;
using Telvonex.MediaStreaming.TimeMapping;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// The filters of one RTP stream interleaved in the RTSP connection: on its RTP channel the
    /// packet parser and the depacketizer, which writes frames to the target; on its RTCP channel
    /// the RTCP parser, whose sender reports map RTP time to wallclock time and whose BYE closes
    /// the session; the transport control sends receiver reports back.
    /// </summary>
    internal class RtpPayloadFilterGroup : IDisposable
    {
        /// <summary>
        /// The 64-bit NTP timestamps in sender reports count seconds from this instant, in UTC.
        /// </summary>
        private static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        private readonly ILog log = Log.Create();
        private readonly RtpPacketizationDescription packetizationDescription;
        private readonly IRtspStreamParser rtspStreamParser;
        private readonly RtpPacketParser rtpPacketParser;
        private readonly RtcpPacketParser rtcpPacketParser;
        private readonly TransportControl transportControl;
        private readonly RtpTimeMonitor rtpTimeMonitor;
        private readonly MediaTimeMappingUpdated mediaTimeMappingUpdated;
        /// <summary>
        /// Start sets this and Stop clears it, so Stop, and Dispose through Stop, does nothing on a
        /// group that is not running.
        /// </summary>
        private bool isStarted;
        /// <summary>
        /// Makes Dispose run once. A second call returns at once instead of disposing the transport
        /// control again.
        /// </summary>
        private bool isDisposed;

        private RtpPayloadFilterGroup(RtpPacketizationDescription packetizationDescription, IRtspStreamParser rtspStreamParser,
            RtpPacketParser rtpPacketParser, RtcpPacketParser rtcpPacketParser, TransportControl transportControl,
            RtpTimeMonitor rtpTimeMonitor, MediaTimeMappingUpdated mediaTimeMappingUpdated)
        {
            this.packetizationDescription = packetizationDescription;
            this.rtspStreamParser = rtspStreamParser;
            this.rtpPacketParser = rtpPacketParser;
            this.rtcpPacketParser = rtcpPacketParser;
            this.transportControl = transportControl;
            this.rtpTimeMonitor = rtpTimeMonitor;
            this.mediaTimeMappingUpdated = mediaTimeMappingUpdated;
        }

        /// <summary>
        /// Raised from the RTCP parser's BYE event, after IsRtpSessionClosed has already been set.
        /// </summary>
        public event EventHandler<EventArgs> RtpSessionClosed;

        public bool IsRtpSessionClosed { get; private set; }

        public static RtpPayloadFilterGroup Create(RtpPayloadDescription rtpPayloadDescription, IRtspServerConnector serverConnector,
            IRtspStreamParser rtspStreamParser, IWriteFilter<MediaFrame> targetFilter, RtpSessionConfiguration rtpSessionConfiguration,
            ITimeSource timeSource, RtspTransportConfiguration rtspTransportConfiguration, MediaTimeMappingUpdated mediaTimeMappingUpdated,
            Action<Resolution> resolutionFoundCallback)
        {
            var description = rtpPayloadDescription.RtpPacketizationDescription;
            var timeMapping = rtpPayloadDescription.RtpTimeMapping;
            // When RTP-Info gave an RTP time for this stream, the converter is anchored at that
            // RTP time and the media time. Otherwise it is built from the media time, the receiver
            // start time and the time source.
            IRtpTimeConverter timeConverter = timeMapping.RtpTime.HasValue
                ? new RtpTimeConverter(description.RtpClockRate, timeMapping.RtpTime.Value, timeMapping.MediaTime)
                : new RtpTimeConverter(description.RtpClockRate, timeMapping.MediaTime, timeMapping.ReceiverStartTime, timeSource);
            // The depacketizer applies this adjuster to every frame time, and the RTP time monitor
            // receives the same adjuster and wallclock mapping, so both work on shared state.
            var timeAdjuster = new TimeAdjuster(DateTimeKind.Utc);
            var wallclockMediaTimeMapping = new WallclockMediaTimeMapping();

            var depacketizer = description.CreateRtpDepacketizer(targetFilter, timeConverter, timeAdjuster, rtpSessionConfiguration,
                wallclockMediaTimeMapping, resolutionFoundCallback);
            // The parser is given the stream's payload type and the configured maximum
            // sequence-number gap. Its output is the depacketizer, so parsed packets go straight
            // on to frame reassembly.
            var rtpPacketParser = new RtpPacketParser(description.PayloadType, rtpSessionConfiguration.MaxRtpSequenceNumberGap,
                rtspTransportConfiguration, timeSource)
            {
                Output = depacketizer
            };
            var rtcpPacketParser = new RtcpPacketParser(timeSource);
            // The RTCP channel came from a byte in the Transport header, so the cast to byte keeps
            // its value.
            var transportControl = new TransportControl(serverConnector, timeSource, description.RtpClockRate,
                rtpPayloadDescription.Bandwidth, (byte)description.RtcpRtspChannel);
            var rtpTimeMonitor = new RtpTimeMonitor(timeConverter, timeAdjuster, wallclockMediaTimeMapping,
                rtpSessionConfiguration.CompensationThreshold, rtpSessionConfiguration.WallclockDriftTolerance);

            return new RtpPayloadFilterGroup(description, rtspStreamParser, rtpPacketParser, rtcpPacketParser, transportControl,
                rtpTimeMonitor, mediaTimeMappingUpdated);
        }

        public void Start()
        {
            log.Debug("Start {0} on channels {1}/{2}", packetizationDescription.PayloadEncoding, packetizationDescription.RtpRtspChannel,
                packetizationDescription.RtcpRtspChannel);
            // Handlers are attached before the channels are registered, so the first packets
            // routed to the parsers already reach the transport control and the time mapping.
            rtpPacketParser.ReceivedRtpPacket += HandleRtpPacket;
            rtcpPacketParser.SenderReportReceived += HandleSenderReport;
            rtcpPacketParser.GoodbyeReceived += HandleGoodbye;
            rtspStreamParser.RegisterChannel(packetizationDescription.RtpRtspChannel, rtpPacketParser);
            rtspStreamParser.RegisterChannel(packetizationDescription.RtcpRtspChannel, rtcpPacketParser);
            transportControl.Start();
            isStarted = true;
        }

        public void Stop()
        {
            if (!isStarted)
            {
                return;
            }

            log.Debug("Stop {0}", packetizationDescription.PayloadEncoding);
            // Clearing the flag first makes a repeated Stop return at once.
            isStarted = false;
            // Teardown runs in the reverse order of Start: first the transport control, then the
            // channel routing, then the event handlers.
            transportControl.Stop();
            rtspStreamParser.UnregisterChannel(packetizationDescription.RtpRtspChannel);
            rtspStreamParser.UnregisterChannel(packetizationDescription.RtcpRtspChannel);
            rtpPacketParser.ReceivedRtpPacket -= HandleRtpPacket;
            rtcpPacketParser.SenderReportReceived -= HandleSenderReport;
            rtcpPacketParser.GoodbyeReceived -= HandleGoodbye;
        }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;
            // Stopping first unregisters the channels and detaches the handlers before the
            // transport control is disposed.
            Stop();
            transportControl.Dispose();
        }

        private void HandleRtpPacket(object sender, RtpPacketEventArgs e)
        {
            // RTP packets go only to the transport control here; the parser already writes each
            // packet to the depacketizer through its Output.
            transportControl.ReceiveRtpPacket(e.RtpPacket);
        }

        private void HandleSenderReport(object sender, RtcpSenderReportEventArgs e)
        {
            var report = e.SenderReport;
            transportControl.ReceiveRtcpSenderReport(report);

            // The report's NTP time becomes a UTC DateTime. The monitor pairs it with the report's
            // RTP timestamp and returns the media time for that timestamp. The callback, if one
            // was given, then gets that media time with the receive time and the sender time.
            var senderTime = ToDateTime(report.NtpWallClockTime);
            var mediaTime = rtpTimeMonitor.ReceiveWallclockTimeMapping(report.RtpTimestamp, senderTime);
            mediaTimeMappingUpdated?.Invoke(new MediaTimeMapping(mediaTime, report.ReceiveTime, senderTime));
        }

        private void HandleGoodbye(object sender, EventArgs e)
        {
            log.Info("RTCP BYE received for {0}", packetizationDescription.PayloadEncoding);
            // The flag is set before the event is raised, so handlers already see the session as
            // closed.
            IsRtpSessionClosed = true;
            RtpSessionClosed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The upper 32 bits are whole seconds since 1900, and the lower 32 bits are a fraction in
        /// units of 1/2^32 s. For 0x0000000180000000 that is 1 second plus 2147483648 × 10,000,000
        /// / 4294967296 = 5,000,000 ticks, giving 1900-01-01 00:00:01.5 UTC.
        /// </summary>
        private static DateTime ToDateTime(ulong ntpTime)
        {
            var seconds = ntpTime >> 32;
            var fraction = ntpTime & 0xFFFFFFFF;
            return NtpEpoch.AddTicks((long)seconds * TimeSpan.TicksPerSecond + (long)(fraction * (double)TimeSpan.TicksPerSecond / 4294967296.0));
        }
    }
}
