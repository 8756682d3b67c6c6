/*
 * Registers a CancellationToken for a RemoteUri and returns a CancellationId for it.
 */
using Telvonex.Remoting.Common;
using System.Threading;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Cancellation
{
	internal interface IClientSideCancellationService
	{
		CancellationId RegisterCancellationToken(CancellationToken ct, RemoteUri remoteUri);
	}
}
