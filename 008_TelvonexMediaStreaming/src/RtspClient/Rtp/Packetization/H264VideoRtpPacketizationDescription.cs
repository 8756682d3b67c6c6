/*
 * Describes an H.264 RTP stream negotiated over RTSP interleaved transport and creates the
 * depacketizer that turns its packets into media frames. Create takes the RTP and RTCP channel
 * numbers from the transport header and the packetization mode from the SDP format parameters. The
 * mode is then passed to the depacketizer, together with a NAL unit prefix format chosen from the
 * configured DirectShow subtype.
 */
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
    internal class H264VideoRtpPacketizationDescription : RtpPacketizationDescription
    {
        /// <summary>
        /// Parsed once from the SDP format parameters and handed to every depacketizer this
        /// description creates.
        /// </summary>
        private readonly H264VideoRtpPacketizationMode packetizationMode;

        public H264VideoRtpPacketizationDescription(int rtpRtspChannel, int rtcpRtspChannel, byte payloadType,
            H264VideoRtpPacketizationMode packetizationMode,
            int rtpClockRate) :
            base(RtpPayloadEncoding.H264Video, MajorFormat.Video, rtpRtspChannel, rtcpRtspChannel, payloadType, rtpClockRate)
        {
            this.packetizationMode = packetizationMode;
        }

        public static H264VideoRtpPacketizationDescription Create(TransportHeader transportHeader, byte rtpPayloadType, string formatParameters,
            int rtpClockRate)
        {
            // The first interleaved channel carries RTP and the last carries RTCP, and both must
            // be present in the transport header.
            return new H264VideoRtpPacketizationDescription(transportHeader.InterleavedFirst.Value, transportHeader.InterleavedLast.Value, rtpPayloadType,
                GetPacketizationMode(formatParameters), rtpClockRate);
        }

        /// <summary>
        /// Converts the configured H.264 DirectShow subtype to a FourCC to choose the NAL unit
        /// prefix format written into output frames, then connects the new depacketizer's output to
        /// the target filter.
        /// </summary>
        public override IRtpDepacketizer CreateRtpDepacketizer(IWriteFilter<MediaFrame> targetFilter, IRtpTimeConverter timeConverter, ITimeAdjuster timeAdjuster, RtpSessionConfiguration rtpSessionConfiguration, IWallclockMediaTimeMapping wallclockMediaTimeMapping = null, System.Action<Resolution> resolutionFoundCallback = null)
        {
            Log.Debug($"Create H.264 RTP depacketizer using DirectShow subtype {DirectShowMediaSubtypeConverter.ToText(rtpSessionConfiguration.H264MediaSubtype)}");
            NalUnitPrefixFormat nalUnitPrefixFormat = NalUnitPrefixService.GetNalUnitPrefixFormat(
                DirectShowMediaSubtypeConverter.ToFourCC(rtpSessionConfiguration.H264MediaSubtype));
            return new H264RtpDepacketizer(timeConverter, timeAdjuster, packetizationMode, nalUnitPrefixFormat){Output = targetFilter};
        }

        private static H264VideoRtpPacketizationMode GetPacketizationMode(string formatParameters)
        {
            // Reads the packetization-mode value from the inline format parameter string, which
            // may be null when no value is given.
            var packetizationModeValue = SdpAttributeParser.GetInlineIntegerParameter(formatParameters,
                "packetization-mode", true);
            if (packetizationModeValue.HasValue)
            {
                switch (packetizationModeValue)
                {
                    case 0:
                        return H264VideoRtpPacketizationMode.SingleNalUnitMode;
                    case 1:
                        return H264VideoRtpPacketizationMode.NonInterleavedMode;
                    // Any other value, such as 2, the interleaved mode of RTP payload format for
                    // H.264, is unsupported and aborts setup.
                    default:
                        throw new GeneralMediaException($"Unknown packetization mode: {packetizationModeValue}");
                }
            }
            else
            {
                // A missing parameter means mode 0, the default for H.264 RTP streams.
                return H264VideoRtpPacketizationMode.SingleNalUnitMode;
            }
        }
    }
}
