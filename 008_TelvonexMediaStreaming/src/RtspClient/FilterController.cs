/*
 * Ties an RTSP client session's state to an RTP filter pipeline that feeds a target filter. Start
 * subscribes to the session's StateChanged event. When the session reaches Playing, payload
 * descriptions are derived from the session and configuration, an RtpFilterGroup is built around
 * them, and the target and the group are started. When the session returns to Initiated, the group
 * is stopped, disposed and dropped, then the target is stopped. rtpFilterGroup is the only mutable
 * state, non-null from a Playing transition until the next Initiated one.
 */
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.RtspClient.Rtp;
using Telvonex.MediaStreaming.TimeMapping;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class FilterController
    {
        private readonly RtspClientSession rtspClientSession;
        private readonly IRtspServerConnector serverConnector;
        private readonly IRtspStreamParser rtspStreamParser;
        private readonly IWriteFilter<MediaFrame> targetFilter;
        private readonly RtpSessionConfiguration rtpSessionConfiguration;
        private readonly ITimeSource timeSource;
        private readonly MediaTimeMappingUpdated mediaTimeMappingUpdated;

        private RtpFilterGroup rtpFilterGroup;

        public FilterController(RtspClientSession rtspClientSession,
                                IRtspServerConnector serverConnector,
                                IRtspStreamParser rtspStreamParser,
                                IWriteFilter<MediaFrame> targetFilter,
                                RtpSessionConfiguration rtpSessionConfiguration,
                                ITimeSource timeSource,
                                MediaTimeMappingUpdated mediaTimeMappingUpdated = null)
        {
            this.rtspClientSession = rtspClientSession;
            this.serverConnector = serverConnector;
            this.rtspStreamParser = rtspStreamParser;
            this.targetFilter = targetFilter;
            this.rtpSessionConfiguration = rtpSessionConfiguration;
            this.timeSource = timeSource;
            this.mediaTimeMappingUpdated = mediaTimeMappingUpdated;
        }

        /// <summary>
        /// Nothing is built here; the pipeline is only created later, by the event handler, once
        /// the session reports Playing.
        /// </summary>
        public void Start()
        {
            this.rtspClientSession.StateChanged += this.SessionDataStateChangedConsumer;
        }

        private void SessionDataStateChangedConsumer(object sender, RtspClientStateChangedEventArgs e)
        {
            if (e.NewState == RtspClientState.Playing)
            {
                var rtpStreams = RtpPayloadDescription.Create(this.rtspClientSession, this.rtpSessionConfiguration);
                this.rtpFilterGroup = RtpFilterGroup.Create(rtpStreams, this.serverConnector, this.rtspStreamParser, this.targetFilter, this.rtpSessionConfiguration, this.timeSource, this.rtspClientSession.TransportConfiguration, this.mediaTimeMappingUpdated);
                // The target is started before the group, so it is already running when the group
                // begins producing frames into it.
                this.targetFilter.Start();
                this.rtpFilterGroup.Start();
            }
            else if (e.NewState == RtspClientState.Initiated)
            {
                // Initiated without an earlier Playing leaves rtpFilterGroup null, so the handler
                // does nothing and the target is not stopped.
                if (this.rtpFilterGroup != null)
                {
                    this.rtpFilterGroup.Stop();
                    this.rtpFilterGroup.Dispose();
                    this.rtpFilterGroup = null;

                    this.targetFilter.Stop();
                }
            }
        }
    }
}
