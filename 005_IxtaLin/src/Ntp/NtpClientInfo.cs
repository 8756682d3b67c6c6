/*
 * Public, serializer-free form of the NTP client state. NtpClient builds it from the internal
 * Client record, turning the server-source string into NtpServersSource and copying every other
 * value unchanged. Synced, TimeToNextSync and TimeOffset stay nullable, so a missing value reaches
 * callers as null.
 */
using System.Collections.Generic;

namespace IxtaLin.Ntp
{
	public class NtpClientInfo
	{
		public NtpClientInfo(
			bool enabled, 
			NtpServersSource serversSource, 
			uint maxNumberOfStaticServers, 
			IReadOnlyList<string> staticServers, 
			IReadOnlyList<string> advertisedServers, 
			bool? synced, 
			int? timeToNextSync, 
			double? timeOffset)
		{
			this.Enabled = enabled;
			this.ServersSource = serversSource;
			this.MaxNumberOfStaticServers = maxNumberOfStaticServers;
			this.StaticServers = staticServers;
			this.AdvertisedServers = advertisedServers;
			this.Synced = synced;
			this.TimeToNextSync = timeToNextSync;
			this.TimeOffset = timeOffset;
		}

		public bool Enabled { get; }

		public NtpServersSource ServersSource { get; }

		/// <summary>
		/// Filled from Client.MaxSupportedStaticServers. The names differ, but the value is the
		/// same.
		/// </summary>
		public uint MaxNumberOfStaticServers { get; }

		public IReadOnlyList<string> StaticServers { get; }

		public IReadOnlyList<string> AdvertisedServers { get; }

		public bool? Synced { get; }

		public int? TimeToNextSync { get; }

		public double? TimeOffset { get; }
	}
}
