/*
 * Immutable container for the settings one SDP media section yields, filled once by the
 * constructor.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Protocols.Sdp;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal class SdpMediaProperties
    {
        public SdpMediaProperties(MediaType mediaType, 
            byte payloadType, 
            string controlAttributeValue, 
            SdpRtpMap rtpMap = null, 
            string formatParameters = null, 
            double? frameRate = null,
            Resolution? frameSize = null,
            TransformationMatrix transformationMatrix = null,
            TransformationMatrix sensorTransformationMatrix = null)
        {
            // Only the control attribute is required; every other reference or nullable argument
            // may stay null.
            Parameter.RequiresNotNull(controlAttributeValue);

            MediaType = mediaType;
            PayloadType = payloadType;
            ControlAttributeValue = controlAttributeValue;
            RtpMap = rtpMap;
            FormatParameters = formatParameters;
            FrameRate = frameRate;
            FrameSize = frameSize;
            TransformationMatrix = transformationMatrix;
            SensorTransformationMatrix = sensorTransformationMatrix;
        }

        public MediaType MediaType { get; }
        /// <summary>
        /// Held as a byte, so only 0 to 255 fits, which GetPayloadType in SdpMediaPropertiesService
        /// enforces when parsing.
        /// </summary>
        public byte PayloadType { get; }
        public string ControlAttributeValue { get; }
        public SdpRtpMap RtpMap { get; }
        /// <summary>
        /// Raw fmtp attribute text, not split into parameters here.
        /// </summary>
        public string FormatParameters { get; }
        public double? FrameRate { get; }
        /// <summary>
        /// Width and height from the frame size attribute; null when it is absent or malformed.
        /// </summary>
        public Resolution? FrameSize { get; }
        public TransformationMatrix TransformationMatrix { get; }
        public TransformationMatrix SensorTransformationMatrix { get; }
    }
}
