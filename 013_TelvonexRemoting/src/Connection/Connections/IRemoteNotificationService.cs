/*
 * Reports opened, closed and faulted events, each carrying its CallContext.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Connections
{
	internal interface IRemoteNotificationService
	{
		void Opened(CallContext callContext);
		void Closed(CallContext callContext);
		void Faulted(CallContext callContext);
	}
}
