/*
 * Supplies a proxy CancellationToken for a CancellationId and RemoteUri.
 */
using Telvonex.Remoting.Common;
using System.Threading;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Cancellation
{
	internal interface IServerSideCancellationService
	{
		CancellationToken GetCancellationTokenProxy(CancellationId id, RemoteUri remoteUri);
	}
}
