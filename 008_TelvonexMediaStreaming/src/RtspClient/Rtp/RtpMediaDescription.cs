/*
 * Provides the common base for RTP media descriptions and holds the bandwidth and RTP clock rate
 * that each subclass passes to its constructor. The static Create routes a packetization
 * description and its SDP media section to the video, audio or application-data factory according
 * to the major format. It forwards the payload encoding to each factory and passes the default
 * frame rate to video only. GetSdpAttributeValue is a shared helper that subclasses use to read an
 * SDP attribute that must be present.
 */
namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    using System.Collections.Generic;

    using Telvonex.Core.Contracts;
    using Telvonex.MediaStreaming.Protocols.Sdp;
    using Telvonex.MediaStreaming.RtspClient.Rtp.Packetization;

    internal abstract class RtpMediaDescription
    {
        private readonly int bandwidth;
        private readonly int rtpClockRate;

        /// <summary>
        /// Values are stored unchecked; subclasses resolve defaults before calling.
        /// </summary>
        protected RtpMediaDescription(
            int bandwidth, 
            int rtpClockRate)
        {
            this.bandwidth = bandwidth;
            this.rtpClockRate = rtpClockRate;
        }

        public abstract TelvonexMediaType TelvonexMediaType { get; }

        public int Bandwidth
        {
            get
            {
                return this.bandwidth;
            }
        }

        public int RtpClockRate
        {
            get
            {
                return this.rtpClockRate;
            }
        }

        /// <summary>
        /// Subclasses without picture geometry, such as audio, return null.
        /// </summary>
        public abstract VideoTransformationMatrix VideoTransformationMatrix { get; }

        public static RtpMediaDescription Create(
            RtpPacketizationDescription packetizationDescription,
            SdpMediaDescription sdpMediaDescription,
            double? defaultFrameRate)
        {
            // Both arguments are checked before MajorFormat is read, so a null fails here rather
            // than inside a factory.
            Parameter.RequiresNotNull(packetizationDescription);
            Parameter.RequiresNotNull(sdpMediaDescription);

            var majorFormat = packetizationDescription.MajorFormat;
            switch (majorFormat)
            {
                case MajorFormat.Video:
                    // defaultFrameRate matters only for video and is not passed to the other
                    // factories.
                    return RtpVideoDescription.Create(
                        packetizationDescription.PayloadEncoding, 
                        sdpMediaDescription, 
                        defaultFrameRate);

                case MajorFormat.Audio:
                    return RtpAudioDescription.Create(
                        packetizationDescription.PayloadEncoding, 
                        sdpMediaDescription);

                case MajorFormat.ApplicationData:
                    return RtpApplicationDataDescription.Create(
                        packetizationDescription.PayloadEncoding, 
                        sdpMediaDescription);

                default:
                    // A major format outside the three handled cases is reported as
                    // MediaException.
                    throw new MediaException(
                        "Unexpected major format: {0}", 
                        majorFormat);
            }
        }

        protected static string GetSdpAttributeValue(SdpMediaDescription sdpMediaDescription, string attributeName)
        {
            IDictionary<string, SdpValueAttributeItem> valueAttributes = sdpMediaDescription.AttributeCollection.ValueAttributes;
            // Checked first so that a missing attribute surfaces as a MediaException naming it,
            // not as the indexer's own failure.
            if (!valueAttributes.ContainsKey(attributeName))
            {
                throw new MediaException("{0} attribute is not available.", attributeName);
            }

            return valueAttributes[attributeName].Value;
        }
    }
}
