/*
 * Names of SDP a= attributes; SdpAttributeCollection treats rtpmap and fmtp as names that may
 * repeat.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	static class SdpConstants
	{
		public static readonly string ControlSdpAttributeName = "control";

		public static readonly string FmtpSdpAttributeName = "fmtp";

		public static readonly string FrameSizeSdpAttributeName = "framesize";

		public static readonly string RtpMapSdpAttributeName = "rtpmap";

		public static readonly string FrameRateSdpAttributeName = "framerate";

		public static readonly string TransformSdpAttributeName = "transform";

		public static readonly string SensorTransformSdpAttributeName = "x-sensor-transform";
	}
}
