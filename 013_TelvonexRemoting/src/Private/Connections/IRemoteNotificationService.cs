/*
 * Receives a CallContext on open, close and fault notifications.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Connections
{
    interface IRemoteNotificationService
    {
        void Opened(CallContext callContext);
        void Closed(CallContext callContext);
        void Faulted(CallContext callContext);
    }
}
