/*
 * Represents an SDP c= connection line: network type, address type and one IP address. The parsing
 * constructor matches the line with a regular expression and turns the address text into an
 * IPAddress. It then converts the type tokens through SdpParser and requires the address family to
 * agree with the address type. Instances can also be built empty and filled through the
 * properties, whose setters add the IP6 and null checks.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Globalization;
	using System.Net;
	using System.Text.RegularExpressions;
	using Telvonex.MediaStreaming.MediaExceptions;
	using Telvonex.MediaStreaming.Protocols.Sdp.EnumExtensions;

	internal class SdpConnectionData : ICloneable
	{
		private NetworkType networkType;
		private AddressType addressType;
		/// <summary>
		/// Starts as IPAddress.None, so a default instance prints a none address rather than an
		/// empty one.
		/// </summary>
		private IPAddress connectionAddress = IPAddress.None;

		public SdpConnectionData()
		{
		}

		public SdpConnectionData(string sdpConnectionInformationData)
		{
			ArgumentNullException.ThrowIfNull(sdpConnectionInformationData, "sdpConnectionInformationData");

			// The address group stops at a slash or whitespace, so a /ttl suffix after a multicast
			// address is dropped; the match is unanchored, so a leading c= is skipped.
			var match = Regex.Match(sdpConnectionInformationData, @"(?<NetworkType>IN) (?<AddressType>(IP4)|(IP6)) (?<Address>[^/\s]*)");
			if (!match.Success)
			{
				throw new SdpMediaException("SDP connection information data is not correctly formatted.");
			}

			var address = match.Groups["Address"].Value;
			// An empty address is stored as a none address instead of failing the parse.
			if (address.Length == 0)
			{
				this.connectionAddress = (this.addressType == AddressType.IP6) ? IPAddress.IPv6None : IPAddress.None;
			}
			else if (!IPAddress.TryParse(address, out this.connectionAddress))
			{
				throw new SdpMediaException(
					string.Format(
						CultureInfo.InvariantCulture,
						"Address in SDP connection data is incorrectly formatted: {0}",
						address
					)
				);
			}

			this.networkType = SdpParser.ToNetworkType(match.Groups["NetworkType"].Value);
			this.addressType = SdpParser.ToAddressType(match.Groups["AddressType"].Value);

			// Rejects a mismatch such as an IPv6 literal under IP4, comparing through
			// ToAddressFamily.
			if (this.addressType.ToAddressFamily() != this.connectionAddress.AddressFamily)
			{
				throw new SdpMediaException(
					string.Format(
						CultureInfo.InvariantCulture,
						"Expected address family {0} but was {1}",
						this.addressType.ToAddressFamily(),
						this.connectionAddress.AddressFamily
					)
				);
			}
		}

		/// <summary>
		/// Get the network type
		/// </summary>
		public NetworkType NetworkType
		{
			get { return this.networkType; }
			set { this.networkType = value; }
		}

		/// <summary>
		/// Get or set the address type. Only IP4 address type is supported.
		/// </summary>
		public AddressType AddressType
		{
			get { return this.addressType; }
			// The setter refuses IP6 even though parsing accepts it, so Clone copies the field
			// directly.
			set
			{
				if (value == AddressType.IP6)
				{
					throw new SdpMediaException("IP6 addresses in SDP connection data is not supported.");	
				}
				this.addressType = value;
			}
		}

		/// <summary>
		/// Get or set the connection address
		/// </summary>
		public IPAddress ConnectionAddress
		{
			get { return this.connectionAddress; }
			set
			{
				ArgumentNullException.ThrowIfNull(value, "value");
				this.connectionAddress = value;
			}
		}

		/// <summary>
		/// Returns a SDP connection data line
		/// </summary>
		/// <returns>SDP connection data</returns>
		public override string ToString()
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"c={0} {1} {2}",
				this.networkType.AsString(),
				this.addressType.AsString(),
				this.connectionAddress);
		}

		public object Clone()
		{
			var clone = new SdpConnectionData
			{
				NetworkType = this.NetworkType,
				ConnectionAddress = this.ConnectionAddress
			};
			clone.addressType = this.addressType;
			return clone;
		}
	}
}
