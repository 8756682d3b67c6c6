/*
 * Mirrors the "client" object of the NTP info reply exactly as the JSON gives it. NtpClient
 * converts it to NtpClientInfo and never hands it out. The server source stays a raw string here
 * so that its conversion, and any failure, happens in one place in NtpClient.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Ntp.Private
{
	internal class Client
	{
		public Client(
			bool enabled, 
			string serversSource, 
			uint maxSupportedStaticServers, 
			IReadOnlyList<string> staticServers, 
			IReadOnlyList<string> advertisedServers, 
			bool? synced, 
			int? timeToNextSync, 
			double? timeOffset)
		{
			this.Enabled = enabled;
			this.ServersSource = serversSource;
			this.MaxSupportedStaticServers = maxSupportedStaticServers;
			this.StaticServers = staticServers;
			this.AdvertisedServers = advertisedServers;
			this.Synced = synced;
			this.TimeToNextSync = timeToNextSync;
			this.TimeOffset = timeOffset;
		}

		[JsonProperty("enabled")]
		public bool Enabled { get; }

		/// <summary>
		/// NtpClient maps only "static" and "DHCP", compared case-sensitively. Any other value,
		/// including null, makes the read throw.
		/// </summary>
		[JsonProperty("serversSource")]
		public string ServersSource { get; }

		/// <summary>
		/// Copied into NtpClientInfo.MaxNumberOfStaticServers, which has a different name.
		/// </summary>
		[JsonProperty("maxSupportedStaticServers")]
		public uint MaxSupportedStaticServers { get; }

		[JsonProperty("staticServers")]
		public IReadOnlyList<string> StaticServers { get; }

		[JsonProperty("advertisedServers")]
		public IReadOnlyList<string> AdvertisedServers { get; }

		/// <summary>
		/// Synced, TimeToNextSync and TimeOffset are nullable, so JSON null or a missing key
		/// becomes null rather than a default value.
		/// </summary>
		[JsonProperty("synced")]
		public bool? Synced { get; }

		[JsonProperty("timeToNextSync")]
		public int? TimeToNextSync { get; }

		[JsonProperty("timeOffset")]
		public double? TimeOffset { get; }
	}
}
