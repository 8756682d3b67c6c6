/*
 * Forwards a method call to the call service for one service type, logging before and after. It
 * first derives two values from the call's own parameters. The cancellation token is the first
 * CancellationToken argument, or none. The target is local only when the first argument is a Uri.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.ClientSide.Private;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.ServerSide.Private
{
    internal class Dispatcher : IService
    {
        private readonly ICallService callService;

        public Dispatcher(ICallService callService, Type serviceType)
        {
            ServiceType = serviceType;
            this.callService = callService;
        }

        public Type ServiceType { get; private set; }

        public Task<T> CallAsync<T>(MethodCall methodCall, CallContext context)
        {
            var cancellationToken = GetCancellationToken(methodCall);

            var remoteUri = GetRemoteUri(methodCall);

            var result = CallAsync<T>(methodCall, remoteUri, context, cancellationToken);

            return result;

        }
        private Task<T> CallAsync<T>(
            MethodCall methodCall,
            RemoteUri remoteUri,
            CallContext context,
            CancellationToken ct)
        {
            CallLogger.Info<Dispatcher>(methodCall, remoteUri);

            var result = callService.CallAsync<T>(methodCall, remoteUri, context, ct);

            // The returned task is logged as it stands, so it may still be running at this point.
            CallLogger.Info<Dispatcher>(methodCall, (object) result);

            return result;
        }

        private static RemoteUri GetRemoteUri(MethodCall methodCall)
        {
            RemoteUri remoteUri = RemoteUri.None;

            // Only the first parameter decides: a call (Uri, int) maps to RemoteUri.Local, while a
            // call (int, Uri) or one with no parameters stays RemoteUri.None.
            if (methodCall.Parameters.Length > 0)
            {
                var firstParameter = methodCall.Parameters.First();

                var uri = firstParameter as Uri;

                if (uri != null)
                    remoteUri = RemoteUri.Local;
            }

            return remoteUri;
        }

        private static CancellationToken GetCancellationToken(MethodCall methodCall)
        {
            // A found token arrives boxed and so is never null; null here means no parameter is a
            // CancellationToken.
            object token = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);

            if (token != null)
                return (CancellationToken) token;

            return CancellationToken.None;
        }
    }
}
