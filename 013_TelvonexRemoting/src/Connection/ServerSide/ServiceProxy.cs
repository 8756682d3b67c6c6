/*
 * Invokes a published service method by reflection and reports on each call. CallAsync runs the
 * call through RemoteLongRunningTask and times it. Afterward it hands the method, the elapsed
 * milliseconds, per-parameter sizes and any exception to the call-result interceptor. Call
 * resolves the instance, sets CallContext.Current around the reflective invoke, logs, and routes
 * exceptions through the exception interceptor. For async methods, the returned task is replaced
 * by a new task that mirrors its outcome, so faults raised later inside the task pass through the
 * same interceptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Plugins;


namespace Telvonex.Remoting.Connection.ServerSide
{
    internal class ServiceProxy : IServiceProxy
    {
        private readonly Lazy<IExceptionInterceptor> exceptionInterceptor;
        private readonly Lazy<IRemoteCallInterceptor> remoteCallInterceptor;
        private readonly Lazy<ICallResultInterceptor> callResultInterceptor;
        public ServiceProxy(
            Lazy<IExceptionInterceptor> exceptionInterceptor,
            Lazy<IRemoteCallInterceptor> remoteCallInterceptor,
            Lazy<ICallResultInterceptor> callResultInterceptor)
        {
            this.exceptionInterceptor = exceptionInterceptor;
            this.remoteCallInterceptor = remoteCallInterceptor;
            this.callResultInterceptor = callResultInterceptor;
        }

        /// <summary>
        /// For async methods Call yields a Task&lt;T&gt;, so the first await gets that task and the
        /// second gets its result. The finally block runs on success and failure alike, so every
        /// call is reported exactly once.
        /// </summary>
        public async Task<T> CallAsync<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider)
        {
            var watch = new System.Diagnostics.Stopwatch();
            Exception exception = null;
            watch.Start();

            try
            {
                if (methodCall.IsAsync)
                {
                    return await await RemoteLongRunningTask
                        .RunAsync(() => (Task<T>)Call<T>(methodCall, context, instanceProvider), CancellationToken.None);
                }

                return await RemoteLongRunningTask.RunAsync(() => (T)Call<T>(methodCall, context, instanceProvider), CancellationToken.None);
            }
            catch (Exception e)
            {
                exception = e;
                throw;
            }
            finally
            {
                watch.Stop();
                // Records one size per parameter: 0 for null, the Count of a collection, and 1 for
                // anything else. For example, the arguments (null, a list of 3, 42) give sizes 0,
                // 3 and 1.
                var paramNamesSizes = new Dictionary<string, int>();
                for (int i = 0; i < methodCall.ParametersNames().Count; i++)
                {
                    int size = 1;
                    if (methodCall.Parameters[i] == null)
                    {
                        size = 0;
                    }
                    else if (methodCall.Parameters[i] is ICollection methodCollection)
                    {
                        size = methodCollection.Count;
                    }
                    paramNamesSizes.Add(methodCall.ParametersNames()[i], size);
                }
                callResultInterceptor.Value.Intercept(methodCall.MethodInfo,
                    (int)watch.ElapsedMilliseconds, paramNamesSizes, exception);
            }
        }

        /// <summary>
        /// Runs inside Log.Context. The stopwatch starts only after the instance is resolved, so it
        /// measures the service invocation alone. If resolving the instance throws, the stopwatch
        /// was never started and reports 0 ms.
        /// </summary>
        private object Call<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider)
        {
            return Log.Context(() =>
            {
                Stopwatch watch = new System.Diagnostics.Stopwatch();
                
                try
                {
                    var service = instanceProvider.Invoke();

                    CallLogger.Info<ServiceProxy>(methodCall, context);
                    watch.Start();

                    var returnValue = CallService(service, methodCall, context);
                    ValidateCallTime(methodCall, watch);

                    CallLogger.Info<ServiceProxy>(methodCall, returnValue);

                    return InterceptTaskExceptions<T>(returnValue, methodCall);
                }
                catch (Exception e)
                {
                    ValidateCallTime(methodCall, watch);
                    // The stack trace is preserved first, and then the exception returned by the
                    // interceptor is logged and thrown in place of the caught one.
                    e.PreserveStackTrace();
                    var exception = InterceptException(methodCall.MethodInfo, e);

                    CallLogger.Warn<ServiceProxy>(methodCall, exception);

                    throw exception;
                }
            });
           
        }

        /// <summary>
        /// Reflection wraps an exception thrown by the method in TargetInvocationException. The
        /// inner exception is rethrown with its stack trace preserved, so callers see the service's
        /// own error. CallContext.Current is cleared in finally whether the call succeeds or fails.
        /// </summary>
        private object CallService(object service, MethodCall methodCall, CallContext context)
        {
            var methodInfo = methodCall.MethodInfo;
            var parameters = methodCall.Parameters;
            try
            {
                CallContext.Current = context;
                var serviceType = service.GetType();
                var serviceTrusted = serviceType.Assembly == Assembly.GetExecutingAssembly();
                // The remote-call interceptor runs only for service types defined outside the
                // assembly running this code.
                if (serviceTrusted == false)
                {
                    remoteCallInterceptor.Value.Intercept(serviceType, methodCall.MethodInfo);
                }

                CallContext.Current = context;
                var returnValue = methodInfo.Invoke(service, parameters);
                return returnValue;
            }
            catch (TargetInvocationException e)
            {
                var innerException = e.InnerException;
                innerException.PreserveStackTrace();
                throw innerException;
            }
            finally
            {
                CallContext.Current = null;
            }
        }

        private Exception InterceptException(MethodInfo methodInfo, Exception e)
        {
            var exception = exceptionInterceptor.Value.Intercept(methodInfo, e);
            return exception;
        }

        /// <summary>
        /// Synchronous results pass through unchanged, and only async calls get their task wrapped.
        /// </summary>
        private object InterceptTaskExceptions<T>(object returnValue,
            MethodCall methodCall)
        {
            if(methodCall.IsAsync == false)
            {
                return returnValue;
            }

            var taskType = methodCall.ReturnType;
            return InterceptTaskExceptions<T>(methodCall.MethodInfo, returnValue, taskType);
        }

        /// <summary>
        /// Builds a TaskCompletionSource&lt;T&gt; that copies the original task's outcome.
        /// Cancellation stays cancellation. On a fault, the first inner exception is passed through
        /// the exception interceptor and then set. On success, the result is set. A plain Task has
        /// no result, so default(T) is set; otherwise the task is cast to Task&lt;T&gt; to read its
        /// result.
        /// </summary>
        private object InterceptTaskExceptions<T>(MethodInfo methodInfo, object returnValue, 
            Type returnType)
        {
            var tcs = new TaskCompletionSource<T>();
            ((Task)returnValue).ContinueWith(t =>
            {
                if (t.IsCanceled)
                {
                    tcs.TrySetCanceled();
                }
                else if (t.Exception != null)
                {
                    var innerException = t.Exception.InnerException;

                    innerException = InterceptException(methodInfo, innerException);

                    tcs.TrySetException(innerException);
                }
                else
                {
                    if (returnType == typeof(Task))
                    {
                        tcs.TrySetResult(default(T));
                    }
                    else
                    {
                        var taskT = (Task<T>) t;
                        tcs.TrySetResult(taskT.Result);
                    }
                }
            }).FailOnFaulted();

            return tcs.Task;
        }

        /// <summary>
        /// Stops the stopwatch and logs a warning when the call took over 500 ms: exactly 500 ms
        /// does not warn, while 501 ms does.
        /// </summary>
        private static void ValidateCallTime(MethodCall methodCall, Stopwatch stopwatch)
        {
            stopwatch.Stop();
            if (stopwatch.ElapsedMilliseconds > 500)
            {
                Log.Warn("Long method call {0} ms for {1}", stopwatch.ElapsedMilliseconds, methodCall);
            }
        }
    }
}
