/*
 * Forwards a method call to the call service after deriving a cancellation token and a remote
 * address from the call's own arguments. The public CallAsync inspects the parameter array, then
 * the private overload logs the call and its target, starts the call service's task, logs that
 * task and returns it without awaiting it.
 */
using Telvonex.Remoting.Private.ClientSide;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing;
using System;
using System.ServiceModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Protocols;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private.ServerSide
{
    internal class Dispatcher : IDispatcher
    {
        readonly ICallService callService;

        public Dispatcher(ICallService callService)
        {
            this.callService = callService;
        }

        public Task<T> CallAsync<T>(MethodCall methodCall, CallContext context)
        {
            var ct = GetCancellationToken(methodCall);
            var remoteUri = GetRemoteUri(methodCall);
            return CallAsync<T>(methodCall, remoteUri, context, ct);
        }

        Task<T> CallAsync<T>(MethodCall methodCall, RemoteUri remoteUri, CallContext context, CancellationToken ct)
        {
            CallLogger.Info<Dispatcher>(methodCall, remoteUri);
            var task = callService.CallAsync<T>(methodCall, remoteUri, context, ct);
            CallLogger.Info<Dispatcher>(methodCall, (object)task);
            return task;
        }

        static RemoteUri GetRemoteUri(MethodCall methodCall)
        {
            var remoteUri = RemoteUri.None;
            // Only the first argument is checked: if it is a Uri the call targets RemoteUri.Local,
            // and any other first argument, or an empty parameter list, leaves RemoteUri.None.
            if (methodCall.Parameters.Length > 0 && methodCall.Parameters.First() as Uri != null)
            {
                remoteUri = RemoteUri.Local;
            }
            return remoteUri;
        }

        static CancellationToken GetCancellationToken(MethodCall methodCall)
        {
            // Takes the first CancellationToken argument; because the token is a boxed struct, a
            // match is never null, and only an absent token falls through to
            // CancellationToken.None.
            var ctObj = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);
            if (ctObj != null)
            {
                return (CancellationToken)ctObj;
            }

            return CancellationToken.None;
        }
    }
}
