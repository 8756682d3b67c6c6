/*
 * Connection lifecycle contract: obtains a Connection for a RemoteUri asynchronously, and closes
 * connections one at a time, by RemoteUri, all at once, or after a fault.
 */
using Telvonex.Remoting.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Connections
{
	internal interface IConnectionService
	{
		Task<Connection> GetConnectionAsync(RemoteUri remoteUri, CancellationToken ct);

		void Close(Connection connection);
		void Faulted(Connection connection, Exception e);

		void Close(RemoteUri remoteUri);
		void CloseAllConnections();
	}
}
