/*
 * Forwards a method call to the call service, working out from its arguments which cancellation
 * token and target to use. The first argument that is a CancellationToken becomes the token. The
 * target is RemoteUri.Local when the first argument is a Uri and RemoteUri.None otherwise. The
 * call is logged before and after the call service returns its task.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.ClientSide;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.ServerSide
{
    class Dispatcher : IDispatcher
    {
        readonly ICallService callService;

        public Dispatcher(ICallService callService)
        {
            this.callService = callService;
        }

        public Task<T> CallAsync<T>(MethodCall methodCall, CallContext context)
        {
            CancellationToken ct = GetCancellationToken(methodCall);
            RemoteUri remoteUri = GetRemoteUri(methodCall);
            return CallAsync<T>(methodCall, remoteUri, context, ct);
        }

        Task<T> CallAsync<T>(
            MethodCall methodCall,
            RemoteUri remoteUri,
            CallContext context,
            CancellationToken ct)
        {
            CallLogger.Info<Dispatcher>(methodCall, remoteUri);
            Task<T> task = callService.CallAsync<T>(methodCall, remoteUri, context, ct);
            CallLogger.Info<Dispatcher>(methodCall, (object)task);
            return task;
        }

        static RemoteUri GetRemoteUri(MethodCall methodCall)
        {
            var remoteUri = RemoteUri.None;
            // Only the first argument is checked: a Uri in second place still gives
            // RemoteUri.None.
            if (methodCall.Parameters.Length > 0 &&
                methodCall.Parameters.First() as Uri != null)
                remoteUri = RemoteUri.Local;
            return remoteUri;
        }

        static CancellationToken GetCancellationToken(MethodCall methodCall)
        {
            object foundParameter = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);
            // A CancellationToken argument arrives boxed, so a non-null match is unboxed here;
            // with no match the call runs with CancellationToken.None.
            if (foundParameter != null)
                return (CancellationToken)foundParameter;
            return CancellationToken.None;
        }
    }
}
