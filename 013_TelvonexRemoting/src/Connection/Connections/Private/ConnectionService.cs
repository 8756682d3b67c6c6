/*
 * Tracks live connections and in-flight outbound connection attempts, keyed by remote URI, with
 * both maps guarded by one lock. GetConnectionAsync returns a matching live connection, joins an
 * attempt already running for the same URI, or starts a new one that opens a pipe, exchanges ids
 * and registers the result. Pipes accepted from peers enter through the two AddAccepted methods
 * instead. Close, Faulted and replacement of an old connection first drop every key pointing at it
 * under the lock, and then close and notify outside the lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Protocols;

namespace Telvonex.Remoting.Connection.Connections.Private
{
	[SingleInstance]
	internal class ConnectionService : IConnectionService, IPipeReceiver
	{
		/// <summary>
		/// One shared completion source per URI being connected, so every caller that asks for that
		/// URI while the attempt runs awaits the same task.
		/// </summary>
		private class PendingConnection
		{
			public PendingConnection()
			{
				Tcs = new TaskCompletionSource<Connection>();
				Tcs.Task.IgnoreBackgroundExceptions();
			}

			public TaskCompletionSource<Connection> Tcs { get; private set; }
		}

		private readonly object syncRoot = new object();
		/// <summary>
		/// A single connection can sit under several keys: the normalized server URI it was
		/// requested with, its ConnectionUri, and an id-only URI built from the remote id. Removal
		/// therefore goes by value, not by key.
		/// </summary>
		private readonly Dictionary<RemoteUri, Connection> connections = new Dictionary<RemoteUri, Connection>();
		/// <summary>
		/// Keyed by the same normalized server URI as connections; an entry exists only while an
		/// outbound attempt for that URI is running.
		/// </summary>
		private readonly Dictionary<RemoteUri, PendingConnection> pendingConnections = new Dictionary<RemoteUri, PendingConnection>();

		private readonly ILocalId localId;
		private readonly IRemoteNotificationService notificationService;
		private readonly IKeepAliveService keepAliveService;
		private readonly IPacketReader packetReader;
		private readonly INetworkClient networkClient;
		private readonly Lazy<IMessageReceiver> packetReceiver;

		public ConnectionService(ILocalId localId,
			IRemoteNotificationService notificationService,
			IKeepAliveService keepAliveService,
			IPacketReader packetReader,
			INetworkClient networkClient,
			Lazy<IMessageReceiver> packetReceiver)
		{
			this.localId = localId;
			this.notificationService = notificationService;
			this.keepAliveService = keepAliveService;
			this.packetReader = packetReader;
			this.networkClient = networkClient;
			this.packetReceiver = packetReceiver;
		}

		public Task<Connection> GetConnectionAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			// Normalizing lets different forms of the same server share one key; id-scheme URIs
			// are left as they are.
			remoteUri = ServerUri(remoteUri);

			PendingConnection pendingConnection = null;
			Connection connectionToClose = null;

			lock (syncRoot)
			{
				Connection connection;
				if (connections.TryGetValue(remoteUri, out connection))
				{
					// If the credentials differ, the live connection is unregistered here and
					// closed below, and a new attempt is started, so a caller never reuses a
					// connection opened under other credentials.
					if (IsSameCredential(remoteUri, connection.RemoteUri))
						return Task.FromResult(connection);

					RemoveAllReferencesToConnection(connection);
					connectionToClose = connection;
				}

				PendingConnection pending;
				// A second caller for a URI already being opened gets the shared task instead of
				// opening a second pipe.
				if (pendingConnections.TryGetValue(remoteUri, out pending))
					return pending.Tcs.Task;

				// Unsupported URIs get no pending entry and fall through to a faulted task, so an
				// id-only URI with no live connection fails at once instead of being dialed.
				if (IsSupportedUri(remoteUri))
				{
					pendingConnection = new PendingConnection();
					pendingConnections[remoteUri] = pendingConnection;
				}
			}

			// Kept outside the lock, so the connection's own teardown and the listener callbacks
			// run without syncRoot held.
			if (connectionToClose != null)
				CloseConnection(connectionToClose);

			if (pendingConnection != null)
				return OpenConnectionAsync(pendingConnection, remoteUri, ct);

			return FailedConnectionAsync(remoteUri);
		}

		/// <summary>
		/// Runs the server side of the id handshake first, then registers the connection under the
		/// peer's id-only URI and its ConnectionUri.
		/// </summary>
		public async Task AddAcceptedConnectionAsync(IPipe pipe, CancellationToken ct)
		{
			Connection connection = await SetupServerSideConnectionAsync(pipe, ct);
			RemoteUri remoteUri = connection.RemoteUri;

			Connection connectionToClose = null;

			lock (syncRoot)
			{
				Connection existingConnection;
				if (connections.TryGetValue(remoteUri, out existingConnection))
				{
					// An earlier connection registered with exactly this id-only RemoteUri, for
					// example a previous accepted pipe from the same peer, is replaced and closed.
					// An outbound connection reachable through the same id key is left open, and
					// only the id key is taken over.
					if (existingConnection.RemoteUri == remoteUri)
					{
						connectionToClose = existingConnection;
						RemoveAllReferencesToConnection(connectionToClose);
					}
					else
					{
						Log.Warn("Multiple connections with {0}", remoteUri);
					}
				}

				connections[remoteUri] = connection;
				connections[connection.ConnectionUri] = connection;
			}

			if (connectionToClose != null)
				CloseConnection(connectionToClose);

			OpenedConnection(connection);
		}

		/// <summary>
		/// Registers a pipe whose first packet has already been read, keyed only by its
		/// ConnectionUri, because remote id and URI are None here.
		/// </summary>
		public void AddAcceptedConnection(IPipe pipe, Task completedTask, string httpMethod, byte[] packet)
		{
			Id remoteId = Id.None;
			RemoteUri remoteUri = RemoteUri.None;

			// A GET request marks the read stream; any other method marks the write stream.
			ConnectionType connectionType = httpMethod.Equals("GET", StringComparison.Ordinal)
				? ConnectionType.NegotiateUserAgentStreamRead
				: ConnectionType.NegotiateUserAgentStreamWrite;

			Connection connection = new Connection(pipe.PipeId, pipe.SessionId, localId.Id, remoteId, remoteUri, pipe, connectionType, Faulted);

			lock (syncRoot)
			{
				connections[connection.ConnectionUri] = connection;
			}

			// How completedTask ends decides the teardown: canceled goes to Faulted with a
			// ChannelTerminatedException, faulted goes to Faulted with the inner exception, and
			// normal completion goes to Close.
			completedTask.ContinueWith(t =>
			{
				if (t.IsCanceled)
				{
					var exception = new ChannelTerminatedException("Connection canceled");
					Faulted(connection, exception);
				}
				else if (t.IsFaulted)
				{
					Faulted(connection, t.Exception.InnerException);
				}
				else
				{
					Close(connection);
				}
			}).FailOnFaulted();

			// The first packet is handed over only after the connection is in the map and the
			// completion handler is attached.
			packetReader.ReceivedPacket(packet, connection);
		}

		public void Close(RemoteUri remoteUri)
		{
			remoteUri = ServerUri(remoteUri);

			PendingConnection pendingConnection;
			Connection connection = null;

			lock (syncRoot)
			{
				if (pendingConnections.TryGetValue(remoteUri, out pendingConnection))
					pendingConnections.Remove(remoteUri);

				Connection existing;
				if (connections.TryGetValue(remoteUri, out existing))
				{
					connection = existing;
					RemoveAllReferencesToConnection(existing);
				}
			}

			if (pendingConnection != null)
			{
				// Cancelling wakes every caller sharing the attempt. The still-running
				// OpenConnectionAsync later finds its entry gone, closes the pipe it opened, and
				// throws OperationCanceledException.
				pendingConnection.Tcs.TrySetCanceled();
				pendingConnection.Tcs.Task.IgnoreBackgroundExceptions();
			}

			if (connection != null)
				CloseConnection(connection);
		}

		/// <summary>
		/// This acts only while the connection is still registered, so a second Close, or a Close
		/// after Faulted, does nothing.
		/// </summary>
		public void Close(Connection connection)
		{
			Connection connectionToClose = null;

			lock (syncRoot)
			{
				if (connections.Values.Contains(connection))
				{
					RemoveAllReferencesToConnection(connection);
					connectionToClose = connection;
				}
			}

			if (connectionToClose != null)
				CloseConnection(connectionToClose);
		}

		/// <summary>
		/// Same guard as Close. It skips CloseWrite and reports Faulted before Closed to the
		/// listeners.
		/// </summary>
		public void Faulted(Connection connection, Exception e)
		{
			Connection connectionToClose = null;
			lock (syncRoot)
			{
				if (connections.Values.Contains(connection))
				{
					RemoveAllReferencesToConnection(connection);
					connectionToClose = connection;
				}
			}

			if (connectionToClose!=null)
				FaultedConnection(connection, e);
		}

		public void CloseAllConnections()
		{
			Log.Debug("Close all Connections");
			IReadOnlyList<RemoteUri> madeConnections,pending;

			lock (syncRoot)
			{
				// Keys are copied under the lock and closed outside it. A connection listed under
				// several keys is closed at its first key, and its later keys find nothing.
				madeConnections = connections.Keys.ToList();
				pending = pendingConnections.Keys.ToList();
			}

			foreach (var uri in pending)
				Close(uri);

			foreach (var uri in madeConnections)
				Close(uri);
		}

		/// <summary>
		/// Id-scheme requests accept any existing connection. Otherwise credentials match when they
		/// are the same reference, both null, or two distinct objects with equal user name, domain
		/// and password.
		/// </summary>
		private static bool IsSameCredential(RemoteUri newUri, RemoteUri existingUri)
		{
			if (newUri.Scheme == RemoteUri.UriSchemeId)
				return true;

			if (newUri.Credential == existingUri.Credential)
				return true;

			if (newUri.Credential != null
				&& existingUri.Credential != null
				&& newUri.Credential.UserName == existingUri.Credential.UserName
				&& newUri.Credential.Domain == existingUri.Credential.Domain
				&& newUri.Credential.Password == existingUri.Credential.Password)
				return true;

			return false;
		}

		private async Task<Connection> OpenConnectionAsync(PendingConnection pendingConnection, RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				Connection connection = await OpenConnectionAsync(remoteUri, ct);

				Connection connectionToClose = null;
				bool outdatedPending = true;

				lock (syncRoot)
				{
					// Identity check on this attempt's own entry. If it is missing, a Close
					// removed it or a newer attempt replaced it while the pipe was opening.
					if (pendingConnections.Values.Contains(pendingConnection))
					{
						// connection did not fail
						pendingConnections.Remove(remoteUri);
						connections[remoteUri] = connection;
						connections[connection.ConnectionUri] = connection;

						// Find the connection with only the id as uri
						// remove that from connections
						// close that
						RemoteUri localCopy = new RemoteUri(connection.RemoteId, null);
						// A connection registered earlier under the peer's id-only URI is evicted
						// and closed, and the new connection takes over that key.
						if (connections.TryGetValue(localCopy, out connectionToClose))
							RemoveAllReferencesToConnection(connectionToClose);

						// make sure user can lookup by RemoteId
						connections[localCopy] = connection;

						outdatedPending = false;
					}
				}

				// close possible old connections
				if (connectionToClose != null)
					CloseConnection(connectionToClose);

				// if another connection interfered then our pending connection failed
				if (outdatedPending)
				{
					// The pipe was opened for an attempt that no longer counts, so it is closed
					// and waiting callers see cancellation.
					CloseConnection(connection);
					throw new OperationCanceledException("Connecting was canceled " + remoteUri);
				}

				// Listeners, keep-alive and packet reading are started before the result is
				// published to the callers waiting on the task.
				OpenedConnection(connection);
				pendingConnection.Tcs.TrySetResult(connection);
				return connection;
			}
			catch (OperationCanceledException)
			{
				// Completing the shared task here keeps other callers from waiting forever on a
				// failed attempt.
				RemoveOwnPendingConnection(remoteUri, pendingConnection);

				pendingConnection.Tcs.TrySetCanceled();

				throw;
			}
			catch (Exception e)
			{
				RemoveOwnPendingConnection(remoteUri, pendingConnection);

				pendingConnection.Tcs.TrySetException(e);

				throw;
			}
		}

		/// <summary>
		/// Only this attempt's own entry is removed; a newer attempt registered after a Close keeps
		/// its entry.
		/// </summary>
		private void RemoveOwnPendingConnection(RemoteUri remoteUri, PendingConnection pendingConnection)
		{
			lock (syncRoot)
			{
				PendingConnection current;
				if (pendingConnections.TryGetValue(remoteUri, out current) && current == pendingConnection)
					pendingConnections.Remove(remoteUri);
			}
		}

		/// <summary>
		/// Reduces a URI to its server form; id-scheme URIs pass through unchanged.
		/// </summary>
		private static RemoteUri ServerUri(RemoteUri remoteUri)
		{
			if (remoteUri.Scheme != RemoteUri.UriSchemeId)
				remoteUri = remoteUri.ServerUri();
			return remoteUri;
		}

		private void OpenedConnection(Connection connection)
		{
			Log.Debug("Opened {0}", connection);
			notificationService.Opened(connection.Context);
			keepAliveService.CheckKeepAlive(connection);
			packetReader.ReadPackets(connection);
		}

		/// <summary>
		/// Write side first, then the whole connection, then listeners are told it closed.
		/// </summary>
		private void CloseConnection(Connection connection)
		{
			Log.Debug("Closing {0}", connection);
			connection.CloseWrite();
			connection.Close();
			notificationService.Closed(connection.Context);
		}

		private void FaultedConnection(Connection connection, Exception e)
		{
			Log.Warn("Connection failing {0}, {1}", connection, e);
			connection.Close();
			notificationService.Faulted(connection.Context);
			notificationService.Closed(connection.Context);
		}

		/// <summary>
		/// Matching keys are copied to a list first, because removing entries while enumerating a
		/// Dictionary throws.
		/// </summary>
		private void RemoveAllReferencesToConnection(Connection connection)
		{
			connections.Where(p => p.Value == connection)
				.Select(p => p.Key)
				.ToList()
				.ForEach(uri => connections.Remove(uri));
		}

#region Connecting
		/// <summary>
		/// Cancellation and CommunicationException pass through unchanged; any other failure is
		/// logged and wrapped as a CommunicationException naming the URI.
		/// </summary>
		private async Task<Connection> OpenConnectionAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				IPipe pipe = await OpenPipeAsync(remoteUri, ct);

				return await SetupClientSideConnectionAsync(pipe, remoteUri, ct);
			}
			catch (CommunicationException)
			{
				throw;
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception e)
			{
				Log.Warn("Unexpected exception {0}", e);
				throw new CommunicationException("Failed to open connection to " + remoteUri, e);
			}
		}

		private async Task<Connection> SetupServerSideConnectionAsync(IPipe pipe, CancellationToken ct)
		{
			try
			{
				PipeId localPipeId = pipe.PipeId;
				// The server sends two packets, its pipe id and then its own id, and reads one
				// packet holding the peer's id. Both writes start before the read and are awaited
				// after it.
				Task localPipeIdWritten = SendIdAsync(localPipeId, pipe, ct);
				Task remoteIdWritten = SendIdAsync(localId.Id, pipe, ct);

				Id remoteId = await ReadIdAsync(pipe, ct);

				await localPipeIdWritten;

				await remoteIdWritten;

				RemoteUri remoteUri = new RemoteUri(remoteId, null);

				var connection = new Connection(localPipeId, pipe.SessionId, localId.Id, remoteId, remoteUri, pipe, ConnectionType.Normal, Faulted);

                return connection;
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new CommunicationException("Failed to setup connection " + pipe, e);
			}
		}

		private async Task<Connection> SetupClientSideConnectionAsync(IPipe pipe, RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				// The client sends one packet, its own id, and reads two. The first is the
				// server's pipe id, so both ends name the connection with the server's pipe id;
				// the second is the server's id.
				Task remotePipeIdIdWritten = SendIdAsync(localId.Id, pipe, ct);
				Id id = await ReadIdAsync(pipe, ct);
				PipeId remotePipeId = new PipeId(id.ToString());

				Id remoteId = await ReadIdAsync(pipe, ct);

				await remotePipeIdIdWritten;

				var connection = new Connection(remotePipeId, pipe.SessionId, localId.Id, remoteId, remoteUri, pipe, ConnectionType.Normal, Faulted);

                return connection;
			}
			catch (OperationCanceledException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new CommunicationException("Failed to connect " + pipe, e);
			}
		}
#endregion

		private async Task<IPipe> OpenPipeAsync(RemoteUri remoteUri, CancellationToken ct)
		{
			IPipe pipe = await networkClient.OpenPipeAsync(remoteUri, ct);

			return pipe;
		}

		private static bool IsSupportedUri(RemoteUri remoteUri)
		{
			if (remoteUri.Scheme == RemoteUri.UriSchemeId)
				return false;
			if (remoteUri.Scheme == RemoteUri.Local.Scheme)
				return false;
            if (remoteUri.Scheme == RemoteUri.None.Scheme)
                return false;
            if (remoteUri.Host == IPAddress.Any.ToString())
				return false;

			return true;
		}

		/// <summary>
		/// Failure is reported as a faulted task rather than a thrown exception, so callers see it
		/// only when awaiting.
		/// </summary>
		private static Task<Connection> FailedConnectionAsync(RemoteUri remoteUri)
		{
			return TaskEx2.FromException<Connection>(new ChannelTerminatedException("Terminated " + remoteUri));
		}

		/// <summary>
		/// An id travels as the UTF-8 bytes of its text form in one packet; ReadIdAsync reverses
		/// this.
		/// </summary>
		private static Task SendIdAsync(Id id, IPipe pipe, CancellationToken ct)
		{
			string encoded = id.ToString();
			byte[] packet = System.Text.Encoding.UTF8.GetBytes(encoded);
			return pipe.WritePacketAsync(packet, ct);
		}

		private static async Task<Id> ReadIdAsync(IPipe pipe, CancellationToken ct)
		{
			byte[] packet = await pipe.ReadPacketAsync(ct);
			return new Id(System.Text.Encoding.UTF8.GetString(packet));
		}
	}
}
