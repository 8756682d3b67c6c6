/*
 * Maps SDP text tokens to the enums used by the SDP types, with one static method per field. Each
 * method compares the token exactly, including case, and returns the matching member. Any other
 * token throws GeneralMediaException, and null throws ArgumentNullException.
 */
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;

	internal class SdpParser
	{
		public static NetworkType ToNetworkType(string network)
		{
			ArgumentNullException.ThrowIfNull(network, "network");

			return network switch
			{
				"IN" => NetworkType.Internet,
				_ => throw new GeneralMediaException("Network type '" + network + "' not supported. Must contain IN")
			};
		}

		/// <summary>
		/// The regular expressions in SdpConnectionData and SdpOrigin already limit this token to
		/// IP4 or IP6 before it reaches here.
		/// </summary>
		public static AddressType ToAddressType(string addressType)
		{
			ArgumentNullException.ThrowIfNull(addressType, "addressType");

			return addressType switch
			{
				"IP4" => AddressType.IP4,
				"IP6" => AddressType.IP6,
				_ => throw new GeneralMediaException("Address type '" + addressType + "' not supported. Must be either IP4 or IP6")
			};
		}

		public static BandwidthType ToBandwidthType(string bandwidthType)
		{
			ArgumentNullException.ThrowIfNull(bandwidthType, "bandwidthType");

			return bandwidthType switch
			{
				"AS" => BandwidthType.AS,
				"CT" => BandwidthType.CT,
				_ => throw new GeneralMediaException("Bandwidth type '" + bandwidthType + "' not supported. Must be either AS or CT")
			};
		}

		/// <summary>
		/// Matching is case-sensitive, so SdpMediaNameAddress lowercases the media token first:
		/// "Video" becomes "video" and maps to Video.
		/// </summary>
		public static MediaType ToMediaType(string mediaType)
		{
			ArgumentNullException.ThrowIfNull(mediaType, "mediaType");

			return mediaType switch
			{
				"video" => MediaType.Video,
				"audio" => MediaType.Audio,
				"text" => MediaType.Text,
				"message" => MediaType.Message,
				"application" => MediaType.Application,
				_ => throw new GeneralMediaException("Media type '" + mediaType + "' not supported"),
			};
		}

		/// <summary>
		/// SdpMediaNameAddress uppercases the protocol first, so "rtp/avp" maps to RtpAvp; any
		/// other profile throws.
		/// </summary>
		public static TransportProtocolType ToTransportProtocolType(string transportProtocolType)
		{
			ArgumentNullException.ThrowIfNull(transportProtocolType, "transportProtocolType");

			return transportProtocolType switch
			{
				"UDP" => TransportProtocolType.Udp,
				"RTP/AVP" => TransportProtocolType.RtpAvp,
				"RTP/SAVP" => TransportProtocolType.RtpSAvp,
				_ => throw new GeneralMediaException("Transport Protocol type '" + transportProtocolType + "' not supported"),
			};
		}
	}
}
