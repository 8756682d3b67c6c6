/*
 * Turns calls on a runtime-generated interface proxy into remote calls made through the lazily
 * resolved call service. Create hands Proxy a callback. Each intercepted call takes and clears the
 * ambient ClientCallContext, builds a MethodCall with a new CallId, and picks the target RemoteUri
 * and a cancellation token. Call works out the result type and closes the generic RemoteCall over
 * it by reflection through Generic, so the typed CallAsync can be used even though the type is
 * only known at run time. Async methods get the task back, while synchronous ones block on its
 * result.
 */
using Telvonex.Core.Logging;
using Telvonex.Remoting.Client.Private.Http;
using Telvonex.Remoting.Private.Common;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    internal class ClientProxy : IClientProxy
    {
        /// <summary>
        /// Lazy, so the call service is only resolved when Value is first read in RemoteCall, which
        /// is the first intercepted call.
        /// </summary>
        private readonly Lazy<IRemoteMethodCallService> callService;

        public ClientProxy(Lazy<IRemoteMethodCallService> callService)
        {
            this.callService = callService;
        }

        public object Create(Type interfaceType)
        {
            return Proxy.Create(interfaceType, this.CallInterceptor);
        }

        private object CallInterceptor(MethodInfo methodInfo, object[] parameters)
        {
            // Read before the call is built because TryGetClientContext also clears the ambient
            // context, so a context set just before a proxy call applies to that one call only.
            var clientContext = TryGetClientContext();

            return Log.Context(() =>
            {
                var methodCall = new MethodCall(new CallId(), methodInfo, parameters);
                var remoteUri = GetRemoteUri(clientContext);
                var cancellationToken = GetCancellationToken(methodCall, clientContext);

                return this.Call(methodCall, remoteUri, clientContext, cancellationToken);
            });
        }

        private object Call(MethodCall methodCall, RemoteUri remoteUri, ClientCallContext clientCallContext, CancellationToken ct)
        {
            // Example: a synchronous method returning string gives string, so RemoteCall<string>
            // runs; Task and void both give object; other async returns give GetInnerType of the
            // return type.
            var resultType = GetTaskResultType(methodCall);

            return Log.Context(() =>
            {
                // RemoteCall<Type> only serves to name the method; GenericType finds it again by
                // name and arity and closes it over resultType instead.
                return Generic
                       .Invoke<MethodCall, RemoteUri, ClientCallContext, CancellationToken, object>(
                           this.RemoteCall<Type>, methodCall, remoteUri, clientCallContext, ct
                       )
                       .GenericType(resultType);
            });
        }

        private object RemoteCall<T>(MethodCall methodCall, RemoteUri remoteUri, ClientCallContext clientCallContext, CancellationToken ct)
        {
            try
            {
                var callTask = this.callService.Value.CallAsync<T>(methodCall, remoteUri, context: null, ct);

                // For synchronous methods Result blocks until the call ends and wraps failures in
                // an AggregateException, which is caught below.
                return methodCall.IsAsync ? (object)callTask : callTask.Result;
            }
            catch (AggregateException e)
            {
                // Rethrows the first inner exception so callers see the underlying error rather
                // than the wrapper.
                throw e.InnerException;
            }
        }

        private static Type GetTaskResultType(MethodCall methodCall)
        {
            var methodReturnType = methodCall.ReturnType;

            if (methodReturnType == typeof(Task) || methodReturnType == typeof(void))
            {
                return typeof(object);
            }

            return methodCall.IsAsync
                 ? methodReturnType.GetInnerType()
                 : methodReturnType;
        }

        private static ClientCallContext TryGetClientContext()
        {
            ClientCallContext clientContext = null;

            if (ClientCallContext.Current != null)
            {
                clientContext = ClientCallContext.Current;
                ClientCallContext.Current = null;
            }

            return clientContext;
        }

        private static RemoteUri GetRemoteUri(ClientCallContext clientCallContext)
        {
            var remoteUri = RemoteUri.None;

            if (clientCallContext != null)
            {
                remoteUri = clientCallContext.RemoteUri;
            }

            return remoteUri;
        }

        private static CancellationToken GetCancellationToken(MethodCall methodCall, ClientCallContext clientCallContext)
        {
            // Token precedence: a context token that is not None, then the first CancellationToken
            // among the arguments, then None.
            if (clientCallContext != null && clientCallContext.CT != CancellationToken.None)
            {
                return clientCallContext.CT;
            }

            // Arguments are boxed objects, so FirstOrDefault yields null when no argument is a
            // token.
            var cancellationTokenParameter = methodCall
                .Parameters
                .FirstOrDefault((p) => p is CancellationToken);

            if (cancellationTokenParameter != null)
            {
                return (CancellationToken)cancellationTokenParameter;
            }

            return CancellationToken.None;
        }
    }
}
