/*
 * Builds dynamic proxies for service interfaces and routes each intercepted method call to
 * ICallService. A call takes the thread's pending ClientCallContext, if any, for its target URI
 * and cancellation token, then runs inside a logging context that records the call and its result
 * or failure. Async methods get the task back; synchronous ones block until the result arrives.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.ClientSide;

internal class ClientProxy : IClientProxy
{
    private readonly Lazy<ICallService> methodCallerService;

    public ClientProxy(Lazy<ICallService> methodCallerService)
    {
        this.methodCallerService = methodCallerService;
    }

    public object Create(Type interfaceType)
    {
        return Proxy.Create(interfaceType, CallInterceptor);
    }

    private object CallInterceptor(MethodInfo methodInfo, object[] parameters)
    {
        // The context is taken and cleared on the interceptor's own thread before entering
        // Log.Context, since Current is thread-static; only the first proxy call after
        // RemotingClient.Call sets it will see it.
        ClientCallContext? clientCallContext = TryGetClientContext();

        return Log.Context(() =>
        {
            var methodCall = new MethodCall(new CallId(), methodInfo, parameters);
            var remoteUri = GetRemoteUri(clientCallContext);
            var ct = GetCancellationToken(methodCall, clientCallContext);

            return Call(methodCall, remoteUri, ct);
        });
    }

    private object Call(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct)
    {
        try
        {
            Type resultType = GetTaskResultType(methodCall);
            CallLogger.Info<ClientProxy>(methodCall, remoteUri);
            // The resultType from GetTaskResultType is passed to GenericType alongside RemoteCall;
            // for a Task<int> method it is int, for a void or Task method it is object.
            object result = Generic.Invoke<MethodCall, RemoteUri, CancellationToken, object>(RemoteCall<Type>, methodCall, remoteUri, ct).GenericType(resultType);
            CallLogger.Info<ClientProxy>(methodCall, result);
            return result;
        }
        catch (Exception e)
        {
            CallLogger.Warn<ClientProxy>(methodCall, e);
            throw;
        }
    }

    private object RemoteCall<T>(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct)
    {
        try
        {
            var task = methodCallerService.Value.CallAsync<T>(methodCall, remoteUri, null, ct);

            // Async methods get the task unawaited; synchronous ones block on Result, and the
            // AggregateException that Result wraps failures in is unwrapped so callers see the
            // inner exception.
            if (methodCall.IsAsync)
            {
                return task;
            }

            return task.Result;
        }
        catch (AggregateException e)
        {
            throw e.InnerException!;
        }
    }

    /// <summary>
    /// Maps the declared return type to the type used for the remote call: void and Task become
    /// object, an async type such as Task&lt;string&gt; becomes string via GetInnerType, and any
    /// other type, such as int, is used as is.
    /// </summary>
    private static Type GetTaskResultType(MethodCall methodCall)
    {
        Type returnType = methodCall.ReturnType;

        if (returnType == typeof(Task) || returnType == typeof(void))
        {
            return typeof(object);
        }

        if (methodCall.IsAsync)
        {
            return returnType.GetInnerType();
        }

        return returnType;
    }

    private static ClientCallContext? TryGetClientContext()
    {
        ClientCallContext? clientCallContext = null;

        if (ClientCallContext.Current != null)
        {
            clientCallContext = ClientCallContext.Current;
            ClientCallContext.Current = null; // Consumed
        }

        return clientCallContext;
    }

    private static RemoteUri GetRemoteUri(ClientCallContext? clientCallContext)
    {
        RemoteUri remoteUri = RemoteUri.None;

        if (clientCallContext != null)
        {
            remoteUri = clientCallContext.RemoteUri;
        }

        return remoteUri;
    }

    /// <summary>
    /// The context's token wins unless it is CancellationToken.None; otherwise the first
    /// CancellationToken argument of the call is used, and with neither the call cannot be
    /// cancelled. Parameters are boxed, so a null result from FirstOrDefault reliably means no
    /// token argument.
    /// </summary>
    private static CancellationToken GetCancellationToken(MethodCall methodCall, ClientCallContext? clientCallContext)
    {
        if (clientCallContext != null && clientCallContext.CT != CancellationToken.None)
        {
            return clientCallContext.CT;
        }

        object? p = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);

        if (p != null)
        {
            return (CancellationToken)p;
        }

        return CancellationToken.None;
    }
}
