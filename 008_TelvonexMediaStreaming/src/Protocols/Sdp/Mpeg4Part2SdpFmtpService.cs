/*
 * Builds and parses the fmtp attribute for MPEG-4 Part 2 video, whose configuration bytes travel
 * as a hex string in the config parameter. Generation writes a fixed profile-level-id followed by
 * the hex of the configuration data, and parsing turns config back into Mpeg4ConfigurationData.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Globalization;
	using System.Text;
	using Telvonex.Core.Contracts;
	using Telvonex.MediaStreaming.Codecs.Mpeg4;
	using Telvonex.MediaStreaming.MediaExceptions;
	using Telvonex.MediaStreaming.RtspClient.Rtp;

	#pragma warning disable namespacecheck1 // Rule: Type should be located in namespace based on project and/or folder structure - Ignored for backwards compatibility.
	internal class Mpeg4Part2SdpFmtpService
	#pragma warning restore namespacecheck1 // Rule: Type should be located in namespace based on project and/or folder structure
	{
		public static string GetMpeg4FmtpAttributeValue(uint payloadId, VideoInformation videoInformation)
		{
			Parameter.RequiresNotNull(videoInformation);
			// The cast below relies on an MPEG-4 stream carrying Mpeg4ConfigurationData, so the
			// encoding is checked first.
			Parameter.Requires(videoInformation.VideoEncoding == VideoEncoding.Mpeg4);

			var configurationData = (Mpeg4ConfigurationData)videoInformation.ConfigurationData;
			return string.Format(
				CultureInfo.InvariantCulture,
				"{0} profile-level-id=245; config={1}",
				payloadId,
				ByteArrayToHexString(configurationData.Data));
		}

		public static Mpeg4ConfigurationData ParseMpeg4ConfigurationData(string formatParameters)
		{
			var config = SdpAttributeParser.GetInlineParameter(formatParameters, "config", true);
			if (config == null)
			{
				throw new GeneralMediaException("Missing config parameter.");
			}

			try
			{
				var configToByteArraySpan = (ByteArraySpan)HexConverter.ToBinary(config);
				return new Mpeg4ConfigurationData(configToByteArraySpan);
			}
			catch (System.IO.InvalidDataException e)
			{
				// HexConverter errors surface as GeneralMediaException, the same type thrown for a
				// missing parameter.
				throw new GeneralMediaException("Could not parse MPEG-4 configuration data from: " + config, e);
			}
		}

		private static string ByteArrayToHexString(ByteArraySpan byteArray)
		{
			// Each byte becomes two lowercase hex digits, so the capacity is twice the length:
			// bytes 0x00, 0x01, 0xB0 give "0001b0".
			var sb = new StringBuilder((int)byteArray.Length * 2);
			foreach (var singleByte in byteArray)
			{
				sb.AppendFormat(CultureInfo.CurrentCulture, "{0:x2}", singleByte);
			}
			return sb.ToString();
		}
	}
}
