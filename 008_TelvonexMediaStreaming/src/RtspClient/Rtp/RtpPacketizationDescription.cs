/*
 * Describes how one RTP stream interleaved in the RTSP connection is packetized, and creates the
 * depacketizer for it. Create requires interleaving and reads the RTP and RTCP channel numbers
 * from the Transport header of the SETUP response. It picks the encoding from the SDP rtpmap, or
 * takes PCMU for static payload type 0 when there is no rtpmap. H.264, H.265 and MPEG-4 elementary
 * streams go to their own description types, which also read the format parameters. The nested
 * simple subclass covers PCMU, AV1, MPEG-4 audio-visual and metadata, and its
 * CreateRtpDepacketizer builds the matching depacketizer aimed at the target filter.
 */
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    /// <summary>
    /// How one RTP stream is packetized: its encoding, interleaved channels (from the SETUP
    /// response), payload type and clock rate (from the SDP); it makes the matching depacketizer.
    /// </summary>
    internal abstract class RtpPacketizationDescription
    {
        /// <summary>
        /// Payload type 0 is the static RTP/AVP number for PCMU, which is clocked at 8000 Hz, so
        /// such a stream needs no rtpmap.
        /// </summary>
        private const byte PcmuStaticPayloadType = 0;
        private const int PcmuClockRate = 8000;

        protected RtpPacketizationDescription(RtpPayloadEncoding payloadEncoding, MajorFormat majorFormat, int rtpRtspChannel,
            int rtcpRtspChannel, byte payloadType, int rtpClockRate)
        {
            PayloadEncoding = payloadEncoding;
            MajorFormat = majorFormat;
            RtpRtspChannel = rtpRtspChannel;
            RtcpRtspChannel = rtcpRtspChannel;
            PayloadType = payloadType;
            RtpClockRate = rtpClockRate;
        }

        public RtpPayloadEncoding PayloadEncoding { get; }

        public MajorFormat MajorFormat { get; }

        /// <summary>
        /// RTP data arrives on this interleaved channel and RTCP on RtcpRtspChannel. Both come from
        /// the Transport header's "interleaved=" pair, so both fit in a byte.
        /// </summary>
        public int RtpRtspChannel { get; }

        public int RtcpRtspChannel { get; }

        public byte PayloadType { get; }

        public int RtpClockRate { get; }

        /// <summary>
        /// Each subclass turns its encoding into a depacketizer that writes frames to targetFilter.
        /// In the simple subclass, only the metadata depacketizer receives the wallclock mapping.
        /// </summary>
        public abstract IRtpDepacketizer CreateRtpDepacketizer(IWriteFilter<MediaFrame> targetFilter, IRtpTimeConverter timeConverter,
            ITimeAdjuster timeAdjuster, RtpSessionConfiguration rtpSessionConfiguration,
            IWallclockMediaTimeMapping wallclockMediaTimeMapping = null, Action<Resolution> resolutionFoundCallback = null);

        /// <summary>
        /// The description of a stream from its SDP properties and its SETUP response; dynamic
        /// payload types are looked up by their rtpmap encoding name, the static PCMU type (0) by
        /// its number.
        /// </summary>
        public static RtpPacketizationDescription Create(SdpMediaProperties mediaProperties, RtspResponse setupResponse, bool isInterleaved)
        {
            // Only interleaved transport is handled, and this check fails before the SETUP
            // response is looked at.
            if (!isInterleaved)
            {
                throw new GeneralMediaException("Only RTP interleaved in the RTSP connection is supported.");
            }

            // A missing Transport header throws inside Parse. A header without an "interleaved="
            // part parses to null channels and throws at the next check.
            var transportHeader = TransportHeader.Parse(setupResponse.Transport);
            if (!transportHeader.InterleavedFirst.HasValue)
            {
                throw new RtspMediaException($"Missing interleaved channels in Transport header: {setupResponse.Transport}");
            }

            // Without an rtpmap, only payload type 0 can be resolved. Type 0 gives PCMU audio at
            // 8000 Hz, while type 96 without an rtpmap throws.
            var payloadType = mediaProperties.PayloadType;
            if (mediaProperties.RtpMap == null)
            {
                if (payloadType == PcmuStaticPayloadType)
                {
                    return new SimpleRtpPacketizationDescription(RtpPayloadEncoding.Pcmu, MajorFormat.Audio, transportHeader, payloadType, PcmuClockRate);
                }

                throw new GeneralMediaException($"Missing rtpmap for RTP payload type {payloadType}.");
            }

            // The clock rate comes from the rtpmap, e.g. 90000 for "96 H264/90000". The encoding
            // is looked up from the media type together with the rtpmap's encoding name.
            var clockRate = mediaProperties.RtpMap.ClockRate;
            var encoding = DynamicPayloadDescriptions.GetRtpPayloadEncoding(mediaProperties.MediaType, mediaProperties.RtpMap.EncodingName);
            switch (encoding)
            {
                case RtpPayloadEncoding.H264Video:
                    return H264VideoRtpPacketizationDescription.Create(transportHeader, payloadType, mediaProperties.FormatParameters, clockRate);
                case RtpPayloadEncoding.H265Video:
                    return H265VideoRtpPacketizationDescription.Create(transportHeader, payloadType, mediaProperties.FormatParameters, clockRate);
                case RtpPayloadEncoding.Mpeg4Elementary:
                    // MPEG-4 elementary streams are built as audio, and a missing format parameter
                    // string is passed as empty rather than null.
                    return Mpeg4ElementaryRtpPacketizationDescription.Create(MajorFormat.Audio, transportHeader, payloadType, mediaProperties.FormatParameters ?? string.Empty, clockRate);
                case RtpPayloadEncoding.Av1:
                // AV1 and MPEG-4 audio-visual use the simple description as video; metadata uses
                // it as application data.
                case RtpPayloadEncoding.Mpeg4AudioVisual:
                    return new SimpleRtpPacketizationDescription(encoding, MajorFormat.Video, transportHeader, payloadType, clockRate);
                case RtpPayloadEncoding.Metadata:
                    return new SimpleRtpPacketizationDescription(encoding, MajorFormat.ApplicationData, transportHeader, payloadType, clockRate);
                // Every encoding without a case above is rejected here, with its text name in the
                // message.
                default:
                    throw new GeneralMediaException($"Unsupported RTP payload encoding: {encoding.ToText()}");
            }
        }

        /// <summary>
        /// The encodings whose depacketizer needs nothing from the format parameters.
        /// </summary>
        private sealed class SimpleRtpPacketizationDescription : RtpPacketizationDescription
        {
            /// <summary>
            /// The '!' holds because Create builds this class only after InterleavedFirst has a
            /// value, and TransportHeader.Parse sets both channels together; e.g. "interleaved=2"
            /// yields channels 2 and 3.
            /// </summary>
            public SimpleRtpPacketizationDescription(RtpPayloadEncoding payloadEncoding, MajorFormat majorFormat, TransportHeader transportHeader,
                byte payloadType, int rtpClockRate)
                : base(payloadEncoding, majorFormat, transportHeader.InterleavedFirst!.Value, transportHeader.InterleavedLast!.Value, payloadType, rtpClockRate)
            {
            }

            public override IRtpDepacketizer CreateRtpDepacketizer(IWriteFilter<MediaFrame> targetFilter, IRtpTimeConverter timeConverter,
                ITimeAdjuster timeAdjuster, RtpSessionConfiguration rtpSessionConfiguration,
                IWallclockMediaTimeMapping wallclockMediaTimeMapping = null, Action<Resolution> resolutionFoundCallback = null)
            {
                // Each depacketizer gets the shared converter and adjuster, and its Output is set
                // to targetFilter. MPEG-4 audio-visual also gets the major format. Metadata also
                // gets the wallclock mapping and a parser for the UtcTime attribute in its XML.
                switch (PayloadEncoding)
                {
                    case RtpPayloadEncoding.Pcmu:
                        return new PcmuRtpDepacketizer(timeConverter, timeAdjuster) { Output = targetFilter };
                    case RtpPayloadEncoding.Av1:
                        return new Av1RtpDepacketizer(timeConverter, timeAdjuster) { Output = targetFilter };
                    case RtpPayloadEncoding.Mpeg4AudioVisual:
                        return new Mpeg4AudioVisualRtpDepacketizer(timeConverter, timeAdjuster, MajorFormat) { Output = targetFilter };
                    case RtpPayloadEncoding.Metadata:
                        return new MetadataRtpDepacketizer(timeConverter, timeAdjuster, wallclockMediaTimeMapping, new RtpMetadataUtcTimeParser()) { Output = targetFilter };
                    default:
                        // Create builds this class only with the four encodings above, so this
                        // throw is reached only through other construction.
                        throw new GeneralMediaException($"Unsupported RTP payload encoding: {PayloadEncoding.ToText()}");
                }
            }
        }
    }
}
