/*
 * Sends Data or an Exception to a RemoteUri asynchronously; only PostAsync makes the cancellation
 * token optional.
 */
using Telvonex.Remoting.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Serializing
{
	internal interface IDataClient
	{
		Task SendAsync(Data data, RemoteUri remoteUri, CancellationToken ct);
		Task PostAsync(Data data, RemoteUri remoteUri, CancellationToken ct = default);
		Task SendErrorAsync(Exception e, RemoteUri remoteUri, CancellationToken ct);
	}
}
