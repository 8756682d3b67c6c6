/*
 * Invokes a published service method by reflection on a long-running task and reports each call.
 * CallAsync times the whole call and, whether it succeeds or throws, hands the method, elapsed
 * milliseconds, a per-parameter size summary and any exception to the call-result interceptor.
 * Call obtains the service instance, logs, invokes through CallService and warns about slow calls;
 * exceptions from the call, and faults of tasks it returns, pass through the exception interceptor
 * before reaching the caller. CallContext.Current is set during the reflective invocation and
 * cleared afterwards.
 */
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private.ServerSide
{
    internal class ServiceProxy : IServiceProxy
    {
        private readonly Lazy<IExceptionInterceptor> exceptionInterceptor;
        private readonly Lazy<IRemoteCallInterceptor> remoteCallInterceptor;
        private readonly Lazy<ICallResultInterceptor> callResultInterceptor;

        public ServiceProxy(Lazy<IExceptionInterceptor> exceptionInterceptor,
            Lazy<IRemoteCallInterceptor> remoteCallInterceptor, Lazy<ICallResultInterceptor> callResultInterceptor)
        {
            this.exceptionInterceptor = exceptionInterceptor;
            this.remoteCallInterceptor = remoteCallInterceptor;
            this.callResultInterceptor = callResultInterceptor;
        }

        /// <summary>
        /// Because the awaits sit inside the try, the measured time and the captured exception
        /// include the asynchronous completion of a returned task, not only the synchronous
        /// invocation.
        /// </summary>
        public async Task<T> CallAsync<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider)
        {
            Stopwatch stopwatch = new Stopwatch();
            Exception exeption = null;
            stopwatch.Start();
            try
            {
                if (methodCall.IsAsync)
                {
                    // For async methods Call returns the intercepted Task<T>, so the outer await
                    // yields that task from RunAsync and the inner await yields its result.
                    return await await RemoteLongRunningTask.RunAsync(() => (Task<T>)Call<T>(methodCall, context, instanceProvider), CancellationToken.None);
                }
                // For synchronous methods the boxed return value is cast to T inside the task.
                return await RemoteLongRunningTask.RunAsync(() => (T)Call<T>(methodCall, context, instanceProvider), CancellationToken.None);
            }
            catch (Exception e)
            {
                exeption = e;
                throw;
            }
            finally
            {
                stopwatch.Stop();
                var paramInfo = new Dictionary<string, int>();
                // Example: for arguments (null, a list holding 3 items, 42) the summary records 0,
                // 3 and 1 under the matching parameter names.
                for (int i = 0; i < methodCall.ParametersNames().Count; i++)
                {
                    int parameterInfoValue = 1;
                    if (methodCall.Parameters[i] == null)
                        parameterInfoValue = 0;
                    else if (methodCall.Parameters[i] is System.Collections.ICollection)
                        parameterInfoValue = ((System.Collections.ICollection)methodCall.Parameters[i]).Count;
                    paramInfo.Add(methodCall.ParametersNames()[i], parameterInfoValue);
                }

                // exeption stays null on success; elapsed milliseconds are truncated to int.
                callResultInterceptor.Value.Intercept(methodCall.MethodInfo, (int)stopwatch.ElapsedMilliseconds, paramInfo, exeption);
            }
        }

        private object Call<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider)
        {
            return Log.Context<object>(() =>
            {
                Stopwatch stopwatch = new Stopwatch();
                try
                {
                    // The instance is requested inside the try, so a failing provider goes through
                    // the same exception interception and logging as a failing method.
                    object service = instanceProvider();
                    CallLogger.Info<ServiceProxy>(methodCall, context);
                    stopwatch.Start();
                    object returnValue = CallService(service, methodCall, context);

                    // This check covers only the synchronous part; for async methods the returned
                    // task may still be running.
                    ValidateCallTime(methodCall, stopwatch);

                    CallLogger.Info<ServiceProxy>(methodCall, returnValue);
                    // For async methods the task is replaced by one whose faults are intercepted.
                    return InterceptTaskExceptions<T>(returnValue, methodCall);
                }
                catch (Exception e)
                {
                    ValidateCallTime(methodCall, stopwatch);
                    e.PreserveStackTrace();
                    var serverException = InterceptException(methodCall.MethodInfo, e);
                    CallLogger.Warn<ServiceProxy>(methodCall, serverException);
                    // The interceptor's result, which may differ from e, is what gets logged and
                    // thrown.
                    throw serverException;
                }
            });
        }

        object CallService(object service, MethodCall methodCall, CallContext context)
        {
            MethodInfo methodInfo = methodCall.MethodInfo;
            object[] parameters = methodCall.Parameters;
            try
            {
                // Set before the interceptor and again after it, so the invocation sees this
                // context even if the interceptor changed CallContext.Current.
                CallContext.Current = context;
                var serviceType = service.GetType();
                // The remote-call interceptor is consulted only for service types defined outside
                // this assembly.
                if (serviceType.Assembly != Assembly.GetExecutingAssembly())
                {
                    remoteCallInterceptor.Value.Intercept(serviceType, methodCall.MethodInfo);
                }
                CallContext.Current = context;
                return methodInfo.Invoke(service, parameters);
            }
            catch (TargetInvocationException e)
            {
                Exception innerException = e.InnerException;
                innerException.PreserveStackTrace();
                throw innerException;
            }
            finally
            {
                // Cleared on every exit path, so the context does not remain on the thread after
                // the call.
                CallContext.Current = null;
            }
        }

        private Exception InterceptException(MethodInfo methodInfo, Exception e)
        {
            return exceptionInterceptor.Value.Intercept(methodInfo, e);
        }

        private object InterceptTaskExceptions<T>(object returnValue, MethodCall methodCall)
        {
            // Synchronous results pass through unchanged.
            if (!methodCall.IsAsync)
                return returnValue;

            var returnType = methodCall.ReturnType;
            return InterceptTaskExceptions<T>(methodCall.MethodInfo, returnValue, returnType);
        }

        /// <summary>
        /// Builds a Task&lt;T&gt; that mirrors the service's task: cancellation stays cancellation,
        /// a fault is replaced by the intercepted exception, a plain Task completes with null cast
        /// to T, and a Task&lt;T&gt; passes its result on.
        /// </summary>
        private object InterceptTaskExceptions<T>(MethodInfo methodInfo, object returnValue, Type returnType)
        {
            var tcs = new TaskCompletionSource<T>();
            ((Task)returnValue).ContinueWith(t =>
              {
                  if (t.IsCanceled)
                  {
                      tcs.TrySetCanceled();
                      return;
                  }
                  if (t.Exception != null)
                  {
                      // Only the first inner exception of the AggregateException is passed on.
                      Exception serverException = t.Exception.InnerException;
                      serverException = InterceptException(methodInfo, serverException);
                      tcs.TrySetException(serverException);
                      return;
                  }
                  if (returnType == typeof(Task))
                  {
                      tcs.TrySetResult((T)(object)null);
                      return;
                  }
                  // Requires the service's task to be a Task<T> with this same T; any other result
                  // type fails the cast.
                  var taskWithResult = (Task<T>)t;
                  tcs.TrySetResult(taskWithResult.Result);
              }).CrashOnFaulted();
            return tcs.Task;
        }

        /// <summary>
        /// Stops the stopwatch and warns when the call took over 500 ms unless the method carries
        /// ExpectedSlowResponseAttribute; for example 650 ms on an unmarked method logs a warning,
        /// while exactly 500 ms does not.
        /// </summary>
        private static void ValidateCallTime(MethodCall methodCall, Stopwatch stopwatch)
        {
            stopwatch.Stop();
            if (stopwatch.ElapsedMilliseconds > 500)
            {
                // With no MethodInfo the attributes are null and the warning is always logged.
                var attributes = methodCall.MethodInfo?.GetCustomAttributes(false);
                if ((attributes == null) || !attributes.Any(a => a is ExpectedSlowResponseAttribute))
                {
                    Log.Warn("Long method call {0} ms for {1}", stopwatch.ElapsedMilliseconds, methodCall);
                }
            }
        }
    }
}
