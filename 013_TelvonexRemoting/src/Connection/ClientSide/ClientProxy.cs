/*
 * Turns calls on a generated interface proxy into remote calls. Create registers CallInterceptor
 * as the proxy's handler. Each call consumes the ambient ClientCallContext, picks the remote
 * address and cancellation token, and passes a MethodCall through Call to RemoteCall and the
 * lazily resolved ICallService. Async methods get the service's task back, while synchronous ones
 * block on it. Call times each call and reports the duration, parameter sizes and any exception to
 * the result interceptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.ClientSide
{
	internal class ClientProxy : IClientProxy
	{
		private readonly Lazy<ICallService> methodCallerService;
		private readonly Lazy<ICallResultInterceptor> callResultInterceptor;
		
		public ClientProxy(Lazy<ICallService> methodCallerService, Lazy<ICallResultInterceptor> callResultInterceptor)
		{
			this.methodCallerService = methodCallerService;
			this.callResultInterceptor = callResultInterceptor; 
		}

		public object Create(Type interfaceType)
        {
			return Proxy.Create(interfaceType, CallInterceptor);
		}

		private object CallInterceptor(MethodInfo methodInfo, object[] parameters)
		{
			// The context is taken and cleared first, so a context set before a call applies to
			// that call only.
			ClientCallContext clientCallContext = TryGetClientContext();

			return Log.Context(() =>
			{
				var methodCall = new MethodCall(new CallId(), methodInfo, parameters);
				var remoteUri = GetRemoteUri(clientCallContext);
				CancellationToken ct = GetCancellationToken(methodCall, clientCallContext);
				return Call(methodCall, remoteUri, ct);
			});
		}

		private object Call(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct)
		{
			Stopwatch stopWatch = new Stopwatch();
			Dictionary<string, int> paramInfo = new Dictionary<string, int>();
			// Sizes for reporting: null counts 0, an ICollection counts its Count, and anything
			// else counts 1. A string[] of three items gives 3, while a plain string gives 1.
			for (int i = 0; i < methodCall.ParametersNames().Count; i++)
			{
				// get length or size of parameter for log
				int pLenght = 1;
				if (methodCall.Parameters[i] == null)
				{
					pLenght = 0;
				}
				else if (methodCall.Parameters[i] is ICollection)
				{
					pLenght = ((ICollection)(methodCall.Parameters[i])).Count;
				}
				paramInfo.Add(methodCall.ParametersNames()[i], pLenght);
			}
			try
			{
				var taskResultType = GetTaskResultType(methodCall);
				CallLogger.Info<ClientProxy>(methodCall, remoteUri);
				// start counting active time of call
				stopWatch.Start();
				var streamback = Generic.Invoke(RemoteCall<Type>, methodCall, remoteUri, ct).GenericType(taskResultType);
				// An async result may still be running, so timing and reporting wait for the task
				// to finish and pass on its exception. A synchronous result is reported at once
				// with no exception.
				if (streamback is Task)
				{
					((Task)streamback).ContinueWith(t =>
					{
						stopWatch.Stop();
						callResultInterceptor.Value.Intercept(methodCall.MethodInfo, (int)stopWatch.ElapsedMilliseconds, paramInfo, t.Exception);
					}, ct);
				}
				else
				{
					stopWatch.Stop();
					callResultInterceptor.Value.Intercept(methodCall.MethodInfo, (int)stopWatch.ElapsedMilliseconds, paramInfo, null);
				}
				CallLogger.Info<ClientProxy>(methodCall, streamback);
				return streamback;
			}
			catch (Exception ex)
			{
				// Synchronous failures, including the unwrapped error of a blocking call, are
				// reported with the elapsed time and then rethrown.
				stopWatch.Stop();
				callResultInterceptor.Value.Intercept(methodCall.MethodInfo, (int)stopWatch.ElapsedMilliseconds, paramInfo, ex);
				CallLogger.Warn<ClientProxy>(methodCall, ex);
				throw;
			}
		}

		/// <summary>
		/// Blocking on Result wraps failures in AggregateException, so the inner exception is
		/// rethrown to surface the remote error itself.
		/// </summary>
		private object RemoteCall<T>(MethodCall methodCall, RemoteUri remoteUri, CancellationToken ct)
		{
			try
			{
				var taskResult = methodCallerService.Value.CallAsync<T>(methodCall, remoteUri, null, ct);
				if (methodCall.IsAsync)
				{
					return taskResult;
				}
				return taskResult.Result;
			}
			catch (AggregateException aggregateException)
			{
				throw aggregateException.InnerException;
			}
		}

		/// <summary>
		/// Task and void map to object, an async type maps to its inner type (Task&lt;int&gt; gives
		/// int), and any other type maps to itself.
		/// </summary>
		private static Type GetTaskResultType(MethodCall methodCall)
		{
			var declaredReturnType = methodCall.ReturnType;
			if (declaredReturnType == typeof(Task) || declaredReturnType == typeof(void))
			{
				return typeof(object);
			}

			if (methodCall.IsAsync)
			{
				return declaredReturnType.GetInnerType();
			}
			
			return declaredReturnType;
		}

		private static ClientCallContext TryGetClientContext()
		{
			ClientCallContext clientCallContext = null;
			if (ClientCallContext.Current != null)
			{
				clientCallContext = ClientCallContext.Current;
				ClientCallContext.Current = null;
			}
			return clientCallContext;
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

		/// <summary>
		/// Precedence: a non-None token from the call context comes first, then the first
		/// CancellationToken argument, otherwise None.
		/// </summary>
		private static CancellationToken GetCancellationToken(MethodCall methodCall, ClientCallContext clientCallContext)
		{
			if (clientCallContext != null && clientCallContext.CT != CancellationToken.None)
			{
				return clientCallContext.CT;
			}
			var ctParas = methodCall.Parameters.FirstOrDefault(p => p is CancellationToken);
			if (ctParas != null)
			{
				return (CancellationToken)ctParas;
			}
			return CancellationToken.None;
		}
	}
}
