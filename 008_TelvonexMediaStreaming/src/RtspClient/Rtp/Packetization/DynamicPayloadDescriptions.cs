/*
 * Maps an SDP media type and encoding name to the internal RTP payload encoding through a fixed
 * table of supported pairs. The lookup matches on both media type and a case-insensitive encoding
 * name, so the same name under a different media type is rejected. A supported pair yields exactly
 * one encoding, and anything else throws.
 */
using System;
using System.Linq;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.RtspClient.Rtp.Packetization
{
	/// <summary>
    /// Defines mapping between media and encoding settings expected by SDP DESCRIBE command (stored in <see cref="RtpPayloadEncoding"/>
    /// and what has been negotiated with <see cref="MediaType"/> and the SDP encoding name)
	/// </summary>
	internal class DynamicPayloadDescriptions
	{
		/// <summary>
		/// One table row pairing an SDP media type and encoding name with the payload encoding they
		/// select.
		/// </summary>
		private class DynamicPayloadDescription
		{
			public DynamicPayloadDescription(MediaType mediaType, RtpPayloadEncoding encoding, string encodingName)
			{
				MediaType = mediaType;
				Encoding = encoding;
				EncodingName = encodingName;
			}

			public MediaType MediaType { get; private set; }
			public RtpPayloadEncoding Encoding { get; private set; }
			public string EncodingName { get; private set; }
		}

		#region Payload descriptions

		/// <summary>
		/// Each (media type, encoding name) pair in this table is distinct, which is what lets the
		/// lookup below expect at most one match.
		/// </summary>
		private static readonly DynamicPayloadDescription[] PayloadDescriptions = new[]
		{
			new DynamicPayloadDescription(MediaType.Video, RtpPayloadEncoding.H264Video, H264SdpEncodingName),
			new DynamicPayloadDescription(MediaType.Video, RtpPayloadEncoding.H265Video, H265SdpEncodingName),
			new DynamicPayloadDescription(MediaType.Video, RtpPayloadEncoding.Av1, Av1SdpEncodingName),
			new DynamicPayloadDescription(MediaType.Video, RtpPayloadEncoding.Mpeg4AudioVisual, Mpeg4VideoSdpEncodingName),
			new DynamicPayloadDescription(MediaType.Application, RtpPayloadEncoding.Metadata, MetadataSdpEncodingName),
			new DynamicPayloadDescription(MediaType.Audio, RtpPayloadEncoding.Pcma, PcmaSdpEncodingName),
			new DynamicPayloadDescription(MediaType.Audio, RtpPayloadEncoding.Mpeg4Elementary, Mpeg4ElementarySdpEncodingName),
			new DynamicPayloadDescription(MediaType.Audio, RtpPayloadEncoding.G726Rate24, G726Rate24SdpEncodingName),
			new DynamicPayloadDescription(MediaType.Audio, RtpPayloadEncoding.G726Rate32, G726Rate32SdpEncodingName)
		};

		/// <summary>
		/// These constants are compile-time values, so the table above can use them even though
		/// they are declared after it.
		/// </summary>
		private const string H264SdpEncodingName = "H264";
		private const string H265SdpEncodingName = "H265";
		private const string Av1SdpEncodingName =  "AV1";
		private const string Mpeg4VideoSdpEncodingName = "MP4V-ES";
		private const string Mpeg4ElementarySdpEncodingName = "mpeg4-generic";
		private const string G726Rate24SdpEncodingName = "G726-24";
		private const string G726Rate32SdpEncodingName = "G726-32";
		private const string MetadataSdpEncodingName = "vnd.onvif.metadata";
		private const string PcmaSdpEncodingName = "PCMA";
		
		#endregion //Payload descriptions

		/// <summary>
		/// Example: (Video, "h264") matches the "H264" row and returns H264Video, while (Video,
		/// "mpeg4-generic") finds no row because that name is only listed under Audio, so it
		/// throws.
		/// </summary>
		public static RtpPayloadEncoding GetRtpPayloadEncoding(MediaType sdpMediaType, string sdpEncodingName)
		{
			var encodings = PayloadDescriptions
				.Where(description => description.MediaType == sdpMediaType && AreEncodingNamesMatching(sdpEncodingName, description.EncodingName))
				.Select(description => description.Encoding).ToArray();
			// Requires at most one match, so a duplicate row added to the table would trip this
			// check instead of silently picking one.
			Asserter.Requires(encodings.Length <= 1);
			// An unknown name, a known name under the wrong media type, or a null name (no table
			// name is null) all end here.
			if (encodings.Length == 0)
			{
				throw new GeneralMediaException($"Unsupported RTP encoding {sdpEncodingName} for media type {sdpMediaType} found in SDP data.");
			}
			return encodings[0];
		}

		/// <summary>
		/// Ordinal, case-insensitive comparison, so "h265" and "H265" match, but no
		/// culture-specific case rules apply.
		/// </summary>
		private static bool AreEncodingNamesMatching(string encodingName1, string encodingName2)
		{
			return String.Equals(encodingName2, encodingName1, StringComparison.OrdinalIgnoreCase);
		}	
	}
}
