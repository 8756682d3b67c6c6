/*
 * Parses an rtpmap attribute value into its numbers and names with one regular expression, and
 * keeps the original text alongside.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System.Globalization;
	using System.Text.RegularExpressions;

	/// <summary>
	/// The value of an "a=rtpmap:" attribute: payload type, encoding name, clock rate and the
	/// optional encoding parameters ("96 H264/90000", "97 MPEG4-GENERIC/16000/2").
	/// </summary>
	internal class SdpRtpMap
	{
		/// <summary>
		/// Whitespace is allowed around the value and between the payload type and the encoding
		/// name, and the encoding name stops at '/' or whitespace. "97 MPEG4-GENERIC/16000/2" gives
		/// 97, "MPEG4-GENERIC", 16000 and "2"; "96 H264/90000" gives null encoding parameters.
		/// </summary>
		private static readonly Regex RtpMapRegex = new Regex(@"^\s*(?<PayloadType>\d+)\s+(?<EncodingName>[^/\s]+)/(?<ClockRate>\d+)(/(?<EncodingParameters>\S+))?\s*$");

		public SdpRtpMap(int payloadType, string encodingName, int clockRate, string encodingParameters, string value)
		{
			this.PayloadType = payloadType;
			this.EncodingName = encodingName;
			this.ClockRate = clockRate;
			this.EncodingParameters = encodingParameters;
			this.Value = value;
		}

		public int PayloadType { get; }

		public string EncodingName { get; }

		public int ClockRate { get; }

		public string EncodingParameters { get; }

		/// <summary>
		/// The attribute value as it was given.
		/// </summary>
		public string Value { get; }

		public static SdpRtpMap ParseValue(string value)
		{
			// A null value is matched as an empty string, which fails the match and throws
			// SdpException.
			var match = RtpMapRegex.Match(value ?? string.Empty);
			if (!match.Success)
			{
				throw new SdpException("Invalid SDP rtpmap attribute value: " + value);
			}

			var encodingParameters = match.Groups["EncodingParameters"].Success ? match.Groups["EncodingParameters"].Value : null;
			return new SdpRtpMap(
				int.Parse(match.Groups["PayloadType"].Value, CultureInfo.InvariantCulture),
				match.Groups["EncodingName"].Value,
				int.Parse(match.Groups["ClockRate"].Value, CultureInfo.InvariantCulture),
				encodingParameters,
				value);
		}
	}
}
