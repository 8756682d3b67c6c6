using System;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	/// <para>Provides means of getting notified about disconnections and connection errors. </para>
	/// </summary>
	public interface IRemoteNotifications
	{
		/// <summary>
		/// Each notification carries both the remote uri and a connection id string.
		/// </summary>
		void Opened(Uri uri, string connectionId);
		void Closed(Uri uri, string connectionId);
		void Faulted(Uri uri, string connectionId);
	}
}
