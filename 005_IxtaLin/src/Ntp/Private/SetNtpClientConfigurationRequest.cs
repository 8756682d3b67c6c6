/*
 * The JSON body NtpClient posts to set the NTP client. No property has null handling.
 * serversSource carries NtpApi's "static" or "DHCP" string as produced by NtpClient.ToString.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.Ntp.Private
{
	internal class SetNtpClientConfigurationRequest
	{
		public SetNtpClientConfigurationRequest(bool enabled, string serversSource, IReadOnlyList<string> staticServers)
		{
			this.Enabled = enabled;
			this.ServersSource = serversSource;
			this.StaticServers = staticServers;
		}

		[JsonProperty("enabled")]
		public bool Enabled { get; }

		[JsonProperty("serversSource")]
		public string ServersSource { get; }

		[JsonProperty("staticServers")]
		public IReadOnlyList<string> StaticServers { get; }
	}
}
