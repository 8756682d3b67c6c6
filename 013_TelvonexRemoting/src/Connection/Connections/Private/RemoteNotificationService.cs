/*
 * Passes connection lifecycle events on to every registered IRemoteNotifications, giving each one
 * the remote URI and the connection id as a string. Each event is logged first, with Faulted
 * logged at warning level. Handlers run in sequence, so an exception from one stops the ones after
 * it.
 */
using System;
using System.Collections.Generic;

using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Connections.Private
{
	[SingleInstance]
	internal class RemoteNotificationService : IRemoteNotificationService
	{
		/// <summary>
		/// Lazy, so the set of handlers is resolved at the first event, not at construction.
		/// </summary>
		private readonly Lazy<IEnumerable<IRemoteNotifications>> notifications;

		public RemoteNotificationService(Lazy<IEnumerable<IRemoteNotifications>> notifications)
		{
			this.notifications = notifications;
		}

		public void Opened(CallContext callContext)
		{
			var remoteUri = callContext.RemoteUri;
			var connectionId = callContext.ConnectionId;
			Log.Debug("Opened {0}, {1}, {2}", remoteUri, connectionId, callContext);
			foreach (var notification in notifications.Value)
				notification.Opened(remoteUri, connectionId.ToString());
		}

		public void Faulted(CallContext callContext)
		{
			var remoteUri = callContext.RemoteUri;
			var connectionId = callContext.ConnectionId;
			Log.Warn("Faulted {0}, {1}, {2}", remoteUri, connectionId, callContext);
			foreach (var notification in notifications.Value)
				notification.Faulted(remoteUri, connectionId.ToString());
		}

		public void Closed(CallContext callContext)
		{
			var remoteUri = callContext.RemoteUri;
			var connectionId = callContext.ConnectionId;
			Log.Debug("Closed {0}, {1}, {2}", remoteUri, connectionId, callContext);
			foreach (var notification in notifications.Value)
				notification.Closed(remoteUri, connectionId.ToString());
		}
	}
}
