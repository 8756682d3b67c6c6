/*
 * Represents the SDP o= origin line: user name, session id, session version, network type, address
 * type and unicast address. The parsing constructor fills all six through the property setters,
 * ToString writes them back in the same order separated by spaces, and Clone copies them into a
 * new instance. Apart from the two type enums, every field is kept as text, so session ids and
 * versions are never checked as numbers.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using Telvonex.MediaStreaming.MediaExceptions;
	using Telvonex.MediaStreaming.Protocols.Sdp.EnumExtensions;

	internal class SdpOrigin : ICloneable
	{
		/// <summary>
		/// Session id, version and unicast address stay null until set or parsed, and string.Format
		/// then prints them as empty text.
		/// </summary>
		private string sessionId;
		private string sessionVersion;
		private NetworkType networkType;
		private AddressType addressType;
		private string unicastAddress;
		/// <summary>
		/// Defaults to "-", the SDP placeholder used when there is no user name, so a built
		/// instance has one even if it is never set.
		/// </summary>
		private string userName = "-";

		public SdpOrigin()
		{
		}

		public SdpOrigin(string sdpOriginData)
		{
			this.ParseSdpOriginData(sdpOriginData);
		}

		/// <summary>
		/// Get or set the user name
		/// </summary>
		public string UserName
		{
			get { return this.userName; }
			set
			{
				ArgumentNullException.ThrowIfNull(value, "value");
				this.userName = value;
			}
		}

		/// <summary>
		/// Get or set the session id
		/// </summary>
		public string SessionId
		{
			get { return this.sessionId; }
			set
			{
				ArgumentNullException.ThrowIfNull(value, "value");
				this.sessionId = value;
			}
		}

		/// <summary>
		/// Get or set the session version
		/// </summary>
		public string SessionVersion
		{
			get { return this.sessionVersion; }
			set
			{
				ArgumentNullException.ThrowIfNull(value, "value");
				this.sessionVersion = value;
			}
		}

		/// <summary>
		/// Get or set the network type
		/// </summary>
		public NetworkType NetworkType
		{
			get { return this.networkType; }
			set { this.networkType = value; }
		}

		/// <summary>
		/// Get or set the address type
		/// </summary>
		public AddressType AddressType
		{
			get { return this.addressType; }
			set { this.addressType = value; }
		}

		/// <summary>
		/// Get or set the unicast address
		/// </summary>
		public string UnicastAddress
		{
			get { return this.unicastAddress; }
			set
			{
				ArgumentNullException.ThrowIfNull(value, "value");
				this.unicastAddress = value;
			}
		}

		public override string ToString()
		{
			return string.Format(
				CultureInfo.InvariantCulture,
				"o={0} {1} {2} {3} {4} {5}",
				this.UserName,
				this.SessionId,
				this.SessionVersion,
				this.NetworkType.AsString(),
				this.AddressType.AsString(),
				this.UnicastAddress);
		}

		public object Clone()
		{
			var clone = new SdpOrigin
			{
				UserName = UserName,
				SessionId = this.SessionId,
				sessionVersion = this.SessionVersion,
				NetworkType = this.NetworkType,
				AddressType = this.AddressType,
				UnicastAddress = this.UnicastAddress
			};
			return clone;
		}

		private void ParseSdpOriginData(string sdpOriginData)
		{
			ArgumentNullException.ThrowIfNull(sdpOriginData, "sdpOriginData");

			// The pattern is anchored at the start only. The first six space-separated fields must
			// match, with IN as the network type and IP4 or IP6 as the address type, and any text
			// after the unicast address is not checked. For "- 123 1 IN IP4 <addr>", the user name
			// is "-", the session id "123" and the version "1".
			const string SdpOriginDataPattern = "^(?<UserName>[^ ]+) (?<SessionId>[^ ]+) (?<SessionVersion>[^ ]+)"
				+ @" (?<NetworkType>IN) (?<AddressType>(IP4)|(IP6)) (?<UnicastAddress>[^ ]+)";
			var match = Regex.Match(sdpOriginData, SdpOriginDataPattern);
			if (!match.Success)
			{
				throw new SdpMediaException(string.Format(CultureInfo.InvariantCulture, "Invalid SDP origin data: {0}", sdpOriginData));
			}

			this.UserName = match.Groups["UserName"].Value;
			this.SessionId = match.Groups["SessionId"].Value;
			this.SessionVersion = match.Groups["SessionVersion"].Value;
			this.NetworkType = SdpParser.ToNetworkType(match.Groups["NetworkType"].Value);
			this.AddressType = SdpParser.ToAddressType(match.Groups["AddressType"].Value);
			this.UnicastAddress = match.Groups["UnicastAddress"].Value;
		}
	}
}
