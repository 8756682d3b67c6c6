/*
 * Implements ISdpFmtpService by forwarding each codec request to its static fmtp builder. The
 * MPEG-4 and AAC calls pass their information objects through unchanged. The H.264 and H.265 calls
 * first check the encoding, cast the configuration data to the codec's type and hand on only its
 * parameter sets.
 */
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.Codecs.Mpeg4;


namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using Telvonex.Core.Contracts;

	internal class SdpFmtpService : ISdpFmtpService
	{
		public string GetMpeg4FmtpAttributeValue(uint payloadId, VideoInformation videoInformation)
		{
			return Mpeg4Part2SdpFmtpService.GetMpeg4FmtpAttributeValue(payloadId, videoInformation);
		}

		public string GetH264FmtpAttributeValue(uint payloadId, uint packetizationMode, VideoInformation videoInformation)
		{
			Parameter.RequiresNotNull(videoInformation);
			Parameter.Requires(videoInformation.VideoEncoding == VideoEncoding.H264);
			// The cast assumes the encoding check above held; the packetization mode is forwarded
			// unchanged.
			var configurationData = (H264ConfigurationData)videoInformation.ConfigurationData;
			var parameterSets = configurationData.ParameterSets;
			return H264SdpFmtpService.GetH264FmtpAttributeValue(payloadId, packetizationMode, parameterSets);
		}

		public string GetH265FmtpAttributeValue(uint payloadId, VideoInformation videoInformation)
		{
			Parameter.RequiresNotNull(videoInformation);
			Parameter.Requires(videoInformation.VideoEncoding == VideoEncoding.H265);
			var configurationData = (H265ConfigurationData)videoInformation.ConfigurationData;
			var parameterSets = configurationData.ParameterSets;
			return H265SdpFmtpService.GetH265FmtpAttributeValue(payloadId, parameterSets);
		}

		public string GetAacFmtpAttributeValue(uint payload, AudioInformation audioInformation)
		{
			return AacSdpFmtpService.GetAacFmtpAttributeValue(payload, audioInformation);
		}
	}
}
