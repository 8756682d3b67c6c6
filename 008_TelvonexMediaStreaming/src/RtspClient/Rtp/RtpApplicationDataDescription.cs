/*
 * Describes an application-type RTP media stream from an SDP media section. Create takes the clock
 * rate from the rtpmap attribute and the bandwidth from the SDP bandwidth entry. The
 * TelvonexMediaType property yields a media type only for metadata payloads. That media type is
 * built once and then cached.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal class RtpApplicationDataDescription : RtpMediaDescription
    {
        private readonly RtpPayloadEncoding payloadEncoding;
        /// <summary>
        /// Cache filled on the first read of TelvonexMediaType; it stays null for any encoding
        /// other than Metadata.
        /// </summary>
        private TelvonexMediaType telvonexMediaType;

        internal RtpApplicationDataDescription(int bandwidth, int rtpClockRate, RtpPayloadEncoding payloadEncoding) : base(bandwidth, rtpClockRate)
        {
            this.payloadEncoding = payloadEncoding;
        }

        public override TelvonexMediaType TelvonexMediaType
        {
            get
            {
                if (payloadEncoding != RtpPayloadEncoding.Metadata)
                {
                    return null;
                }

                // The ??= pattern builds the media type only on the first read and hands back that
                // same instance on later reads.
                return telvonexMediaType ?? (telvonexMediaType = CreateTelvonexMediaType());
            }
        }

        public override VideoTransformationMatrix VideoTransformationMatrix { get { return null; } }

        public static RtpApplicationDataDescription Create(RtpPayloadEncoding payloadEncoding, SdpMediaDescription sdpMediaDescription)
        {
            Parameter.RequiresNotNull(sdpMediaDescription);
            // Only the clock rate is used from the parsed rtpmap value; it is passed to the base
            // class with the bandwidth.
            var sdpRtpMap = SdpRtpMap.ParseValue(GetSdpAttributeValue(sdpMediaDescription, SdpConstants.RtpMapSdpAttributeName));
            
            return new RtpApplicationDataDescription(GetBandwidth(sdpMediaDescription), sdpRtpMap.ClockRate, payloadEncoding);
        }

        private static int GetBandwidth(SdpMediaDescription sdpMediaDescription)
        {
            // A media section with no bandwidth entry yields 0 rather than failing.
            return sdpMediaDescription.Bandwidth != null 
                ? sdpMediaDescription.Bandwidth.Bandwidth 
                : 0;
        }

        private static TelvonexMediaType CreateTelvonexMediaType()
        {
            var telvonexMediaType = new TelvonexMediaType();
            telvonexMediaType.SetOnvifMetadataInfo();
            return telvonexMediaType;
        }
    }
}
