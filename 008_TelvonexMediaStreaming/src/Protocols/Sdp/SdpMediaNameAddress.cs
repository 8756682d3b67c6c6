namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using Telvonex.MediaStreaming.MediaExceptions;
	using Telvonex.MediaStreaming.Protocols.Sdp.EnumExtensions;

	/// <summary>
	/// The m= line: media type, port, transport protocol and format list.
	/// </summary>
	internal class SdpMediaNameAddress : ICloneable
	{
		private MediaType mediaType;
		/// <summary>
		/// The port is kept as text, so forms such as "5004/2" are preserved as given.
		/// </summary>
		private string transportPort;
		private TransportProtocolType transportProtocol;
		private string mediaFormatDescription;

		/// <summary>Default constructor</summary>
		public SdpMediaNameAddress()
		{
		}

		/// <summary>Constructor taking the source SDP as an input parameter</summary>
		/// <param name="line">SDP line (with m=)</param>
		public SdpMediaNameAddress(string line)
		{
			this.ParseSdpMediaNameAddress(line);
		}

		/// <summary>
		/// Get or set the media type (video, audio, message, text or application)
		/// </summary>
		public MediaType MediaType
		{
			get { return this.mediaType; }
			set { this.mediaType = value; }
		}

		/// <summary>
		/// Get or set the transport port
		/// </summary>
		public string TransportPort
		{
			get { return this.transportPort; }
			set
			{
				ArgumentNullException.ThrowIfNull(value, "value");
				this.transportPort = value;
			}
		}

		/// <summary>
		/// Get or set the transport protocol (UDP or RTP/AVP)
		/// </summary>
		public TransportProtocolType TransportProtocol
		{
			get { return this.transportProtocol; }
			set { this.transportProtocol = value; }
		}

		/// <summary>
		/// Get or set the media format descriptions
		/// </summary>
		public string MediaFormatDescription
		{
			get { return this.mediaFormatDescription; }
			set
			{
				ArgumentNullException.ThrowIfNull(value, "value");
				this.mediaFormatDescription = value;
			}
		}

		/// <summary>
		/// Returns the SDP line for this media
		/// </summary>
		/// <returns>SDP line</returns>
		public override string ToString()
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"m={0} {1} {2} {3}",
				this.MediaType.AsString(),
				this.TransportPort,
				this.TransportProtocol.AsString(),
				this.MediaFormatDescription);
		}

		public object Clone()
		{
			var clone = new SdpMediaNameAddress
			{
				MediaType = this.MediaType,
				TransportPort = this.TransportPort,
				TransportProtocol = this.TransportProtocol,
				MediaFormatDescription = this.MediaFormatDescription
			};
			return clone;
		}

		/// <summary>
		/// The m= prefix is optional. Media is lowercased and protocol uppercased before lookup, so
		/// "VIDEO" and "rtp/avp" are accepted.
		/// </summary>
		private void ParseSdpMediaNameAddress(string line)
		{
			ArgumentNullException.ThrowIfNull(line, "line");
			line = Regex.Replace(line, "^m=", string.Empty);
			// Format takes the rest of the line, so "96 97" stays one string.
			var match = Regex.Match(line, @"(?<Media>\S+)\s+(?<Port>\S+)\s+(?<Proto>\S+)\s+(?<Fmt>.+)");
			if (!match.Success)
			{
				throw new SdpMediaException(string.Format(CultureInfo.InvariantCulture, "Invalid SDP media description line: {0}", line));
			}

			var mediaType = match.Groups["Media"].Value.ToLower(CultureInfo.InvariantCulture);
			this.MediaType = SdpParser.ToMediaType(mediaType);
			this.TransportPort = match.Groups["Port"].Value;
			var transportProtocol = match.Groups["Proto"].Value.ToUpper(CultureInfo.InvariantCulture);
			this.TransportProtocol = SdpParser.ToTransportProtocolType(transportProtocol);
			this.MediaFormatDescription = match.Groups["Fmt"].Value.Trim();
		}
	}
}
