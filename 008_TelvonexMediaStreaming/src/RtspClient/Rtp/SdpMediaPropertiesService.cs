/*
 * Builds an SdpMediaProperties from one parsed SDP media description by looking up attributes by
 * name and converting them. Payload type and the control attribute are required, and either one
 * being missing or invalid throws GeneralMediaException. Rtpmap, fmtp, frame rate, frame size and
 * both transformation matrices are optional and become null when their attribute is absent.
 * Arguments are evaluated left to right, so a payload type error is reported before a control
 * attribute error.
 */
using System.Globalization;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.Sdp;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
    internal class SdpMediaPropertiesService : ISdpMediaPropertiesService
    {

        public SdpMediaProperties GetSdpProperties(SdpMediaDescription mediaDescription)
        {
            return new SdpMediaProperties(mediaDescription.MediaNameAddress.MediaType,
                GetPayloadType(mediaDescription),
                GetControlAttributeValue(mediaDescription),
                TryGetRtpMap(mediaDescription),
                GetSdpAttributeValue(mediaDescription, SdpConstants.FmtpSdpAttributeName),
                TryGetFrameRate(mediaDescription),
                TryGetFrameSize(mediaDescription),
                TryGetTransformationMatrix(mediaDescription),
                TryGetSensorTransformationMatrix(mediaDescription));
        }

        private static byte GetPayloadType(SdpMediaDescription mediaDescription)
        {
            byte payloadType;
            // The whole format field must be one number from 0 to 255: "96" passes, while "96 97"
            // or "300" throws.
            if (!byte.TryParse(mediaDescription.MediaNameAddress.MediaFormatDescription, NumberStyles.Number, CultureInfo.InvariantCulture, out payloadType))
            {
                throw new GeneralMediaException("Expected an integer as payload type, found: " + mediaDescription.MediaNameAddress.MediaFormatDescription + ".");
            }
            return payloadType;
        }

        private static string GetControlAttributeValue(SdpMediaDescription mediaDescription)
        {
            var controlAttributeValue = GetSdpAttributeValue(mediaDescription, SdpConstants.ControlSdpAttributeName);
            if (controlAttributeValue == null)
            {
                throw new GeneralMediaException("SDP control attribute value is not available.");
            }
            return controlAttributeValue;
        }

        private static SdpRtpMap TryGetRtpMap(SdpMediaDescription mediaDescription)
        {
            var rtpMapAttributeValue = GetSdpAttributeValue(mediaDescription, SdpConstants.RtpMapSdpAttributeName);
            // Parsing of the rtpmap text is left to SdpRtpMap.ParseValue.
            return rtpMapAttributeValue != null ? SdpRtpMap.ParseValue(rtpMapAttributeValue) : null;
        }

        private static double? TryGetFrameRate(SdpMediaDescription mediaDescription)
        {
            var attributeValue = GetSdpAttributeValue(mediaDescription, SdpConstants.FrameRateSdpAttributeName);
            if (attributeValue == null)
            {
                return null;
            }

            double frameRate;
            // Invariant culture: "29.97" parses, while "29,97" fails and throws.
            if (!double.TryParse(attributeValue, NumberStyles.Float, CultureInfo.InvariantCulture, out frameRate))
            {
                throw new GeneralMediaException("Invalid SDP frame rate attribute detected: " + attributeValue);
            }

            return frameRate;
        }

        private static Resolution? TryGetFrameSize(SdpMediaDescription mediaDescription)
        {
            var attributeValue = GetSdpAttributeValue(mediaDescription, SdpConstants.FrameSizeSdpAttributeName);
            if (attributeValue == null)
            {
                return null;
            }

            // Expects a token, one space, then width-hyphen-height: "96 1920-1080" gives 1920 by
            // 1080. The pattern is not anchored, so surrounding text is allowed.
            var matchFrameSize = Regex.Match(attributeValue, @"(?<Payload>\S*) (?<Width>\d+)-(?<Height>\d+)");
            if (!matchFrameSize.Success)
            {
                // Unlike a bad frame rate, a malformed frame size only logs a warning and is
                // treated as absent.
                Log.Warn($"Invalid frame size SDP attribute: {attributeValue}");
                return null;                        
            }
            
            // The pattern guarantees digits, but a number beyond the uint range makes uint.Parse
            // throw OverflowException.
            return new Resolution(uint.Parse(matchFrameSize.Groups["Width"].Value, CultureInfo.InvariantCulture), 
                uint.Parse(matchFrameSize.Groups["Height"].Value, CultureInfo.InvariantCulture));
        }

        private static TransformationMatrix TryGetTransformationMatrix(SdpMediaDescription mediaDescription)
        {
            // The attribute value, null when absent, is passed straight to
            // TransformationMatrix.Create.
            return TransformationMatrix.Create(
                GetSdpAttributeValue(mediaDescription, SdpConstants.TransformSdpAttributeName));
        }

        private static TransformationMatrix TryGetSensorTransformationMatrix(SdpMediaDescription mediaDescription)
        {
            return TransformationMatrix.Create(
                GetSdpAttributeValue(mediaDescription, SdpConstants.SensorTransformSdpAttributeName));
        }

        private static string GetSdpAttributeValue(SdpMediaDescription sdpMediaDescription, string attributeName)
        {
            SdpValueAttributeItem valueAttribute;
            // A lookup in the ValueAttributes dictionary; absence is reported as null and never
            // thrown.
            if (!sdpMediaDescription.AttributeCollection.ValueAttributes.TryGetValue(attributeName, out valueAttribute))
            {
                return null;
            }

            return valueAttribute.Value;
        }
    }
}
