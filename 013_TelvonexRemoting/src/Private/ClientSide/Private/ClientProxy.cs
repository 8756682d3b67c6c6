/*
 * Turns calls on an interface proxy into remote calls. Proxy.Create receives CallInterceptor as
 * the handler for the interface's methods. For each call, CallInterceptor takes and clears
 * ClientContext.Current. It then builds a MethodCall with a fresh CallId, picks the target URI and
 * cancellation token, and passes them to Call. Call works out the result type, logs, and runs
 * RemoteCall, which hands the call to the lazily resolved ICallService. Async methods get the task
 * back, while other methods block until the result arrives.
 */
using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Telvonex.Remoting.Private.ClientSide.Private
{
    internal class ClientProxy : IClientProxy
    {
        private readonly Lazy<ICallService> methodCallerService;

        public ClientProxy(Lazy<ICallService> methodCallerService)
        {
            this.methodCallerService = methodCallerService;
        }

        public object Create(Type interfaceType)
        {
            return Telvonex.Remoting.Common.Proxy.Create(interfaceType, CallInterceptor);
        }

        private object CallInterceptor(MethodInfo methodInfo, object[] parameters)
        {
            // Read before entering Log.Context. Because reading it clears Current, a context set
            // by the caller applies to one proxy call only.
            var clientContext = TryGetClientContext();

            return Log.Context(
                () =>
                {
                    var methodCall = new MethodCall(new CallId(), methodInfo, parameters);
                    var remoteUri = GetRemoteUri(clientContext);
                    var ct = GetCancellationToken(methodCall, clientContext);

                    return Call(methodCall, remoteUri, ct);
                });
        }

        private object Call(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                // This computed type is the type argument that Generic.Invoke and GenericType run
                // RemoteCall with.
                var returnType = GetTaskResultType(methodCall);
                CallLogger.Info<ClientProxy>(methodCall, remoteUri);
                var result = Generic.Invoke<MethodCall, RemoteUri, CancellationToken, object>(
                                RemoteCall<Type>, methodCall, remoteUri, ct)
                                .GenericType(returnType);
                CallLogger.Info<ClientProxy>(methodCall, result);

                return result;
            }
            catch (Exception e)
            {
                // The exception is logged and rethrown unchanged. A returned task that fails later
                // is not logged here.
                CallLogger.Warn<ClientProxy>(methodCall, e);
                throw;
            }
        }

        private object RemoteCall<T>(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct)
        {
            try
            {
                var call = methodCallerService.Value.CallAsync<T>(methodCall, remoteUri, null, ct);
                // An async method gets the task itself, so the result logged in Call is that task,
                // not its value.
                if (methodCall.IsAsync)
                    return call;

                // Result blocks until the call completes and wraps failures in AggregateException;
                // the handler below rethrows the inner exception so synchronous callers see it
                // directly.
                return call.Result;
            }
            catch (AggregateException e)
            {
                var ex = e.InnerException;
                throw ex;
            }
        }

        private static Type GetTaskResultType(MethodCall methodCall)
        {
            var type = methodCall.ReturnType;
            // Both Task and void carry no value, so object is used; for example, a void method
            // runs RemoteCall with object.
            if (type == typeof(System.Threading.Tasks.Task) || type == typeof(void))
                return typeof(object);

            if (methodCall.IsAsync)
                return type.GetInnerType();

            return type;
        }

        private static ClientContext TryGetClientContext()
        {
            ClientContext clientContext = null;
            if (ClientContext.Current != null)
            {
                clientContext = ClientContext.Current;
                ClientContext.Current = null;
            }

            return clientContext;
        }

        private static RemoteUri GetRemoteUri(ClientContext clientContext)
        {
            var remoteUri = RemoteUri.None;
            if (clientContext != null)
                remoteUri = clientContext.RemoteUri;

            return remoteUri;
        }

        private static CancellationToken GetCancellationToken(MethodCall methodCall, ClientContext clientContext)
        {
            // The order of precedence is a non-None context token, then the first
            // CancellationToken argument, then None. For example, a method taking (string,
            // CancellationToken) with no context uses the token that was passed in.
            if (clientContext != null && clientContext.CT != CancellationToken.None)
                return clientContext.CT;

            var ctObj = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);
            if (ctObj != null)
                return (CancellationToken)ctObj;

            return CancellationToken.None;
        }
    }
}
