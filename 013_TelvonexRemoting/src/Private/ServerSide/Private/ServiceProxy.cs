/*
 * Executes an incoming method call on a service object by reflection through RemoteLongRunningTask
 * and returns its result as a task. Call obtains the instance, logs it, and times and invokes the
 * method with CallContext.Current set only for the invocation. For async methods, it then wraps
 * the returned task so that its faults also pass through the exception interceptor. Synchronous
 * failures are unwrapped from reflection, intercepted, logged and rethrown, and calls slower than
 * 500 ms are logged as warnings.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Extensions;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Common;
using System.Linq.Expressions;
using System.Diagnostics;

namespace Telvonex.Remoting.Private.ServerSide.Private
{
    internal class ServiceProxy
        : IServiceProxy
    {
        private readonly IExceptionInterceptor exceptionInterceptor;
        private readonly IRemoteCallInterceptor remoteCallInterceptor;

        public ServiceProxy(IExceptionInterceptor exceptionInterceptor, IRemoteCallInterceptor remoteCallInterceptor)
        {
            this.exceptionInterceptor = exceptionInterceptor;
            this.remoteCallInterceptor = remoteCallInterceptor;
        }

        public async Task<T> CallAsync<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider)
        {
            if (methodCall.IsAsync)
            {
                // For async methods the run yields a Task<T> inside another task, hence the double
                // await; for sync methods the boxed result is cast to T. Both runs use
                // CancellationToken.None.
                return await await RemoteLongRunningTask.RunAsync(() =>
                    (Task<T>)Call<T>(methodCall, context, instanceProvider), CancellationToken.None);
            }
            return await RemoteLongRunningTask.RunAsync(() =>
                (T)Call<T>(methodCall, context, instanceProvider), CancellationToken.None);
        }

        private object Call<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider)
        {
            Stopwatch stopwatch = new Stopwatch();
            try
            {
                // The provider is called on every call, before timing starts, so creating the
                // instance is not counted in the call time.
                object service = instanceProvider();

                CallLogger.Info<ServiceProxy>(methodCall, context);

                stopwatch.Start();
                object returnValue = CallService(service, methodCall, context);
                ValidateCallTime(methodCall, stopwatch);

                CallLogger.Info<ServiceProxy>(methodCall, returnValue);

                return InterceptTaskExceptions<T>(returnValue, methodCall);
            }
            catch (Exception e)
            {
                // If the provider threw, the stopwatch never started, so the elapsed time is 0 and
                // no warning is logged.
                ValidateCallTime(methodCall, stopwatch);
                e.PreserveStackTrace();

                Exception interceptedException = InterceptException(e);
                CallLogger.Warn<ServiceProxy>(methodCall, interceptedException);
                throw interceptedException;
            }
        }

        private object CallService(object service, MethodCall methodCall, CallContext context)
        {
            MethodInfo methodInfo = methodCall.MethodInfo;
            object[] parameters = methodCall.Parameters;
            try
            {
                CallContext.Current = context;
                Type serviceType = service.GetType();
                // The remote call interceptor sees only service types defined outside this
                // assembly.
                if (serviceType.Assembly != Assembly.GetExecutingAssembly())
                    this.remoteCallInterceptor.Intercept(serviceType, methodCall.MethodInfo);

                CallContext.Current = context;
                return methodInfo.Invoke(service, parameters);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps the method's own exception; rethrowing the inner one with its
                // stack preserved lets interceptors and callers see the real exception.
                Exception innerException = e.InnerException;
                innerException.PreserveStackTrace();
                throw innerException;
            }
            finally
            {
                // Cleared in finally so the context does not stay set after the invocation,
                // whether it returned or threw.
                CallContext.Current = null;
            }
        }

        private Exception InterceptException(Exception e)
        {
            return exceptionInterceptor.Intercept(e);
        }

        private object InterceptTaskExceptions<T>(object returnValue, MethodCall methodCall)
        {
            // Synchronous results pass through unchanged; only async results are rewrapped.
            if (!methodCall.IsAsync)
                return returnValue;

            Type returnType = methodCall.ReturnType;
            return InterceptTaskExceptions<T>(returnValue, returnType);
        }

        private object InterceptTaskExceptions<T>(object returnValue, Type returnType)
        {
            // The completion source mirrors the method's task. Cancellation stays cancellation,
            // and a fault is replaced by the intercepted first inner exception. A plain Task
            // completes with default(T), and a Task<T> passes on its result.
            var tcs = new TaskCompletionSource<T>();

            Task task = (Task)returnValue;
            task.ContinueWith(t =>
                {
                    if (t.IsCanceled)
                    {
                        tcs.TrySetCanceled();
                        return;
                    }

                    if (t.Exception != null)
                    {
                        Exception exception = t.Exception.InnerException;
                        exception = InterceptException(exception);
                        tcs.TrySetException(exception);
                        return;
                    }

                    if (returnType == typeof(Task))
                    {
                        tcs.TrySetResult(default(T));
                        return;
                    }

                    Task<T> resultTask = (Task<T>)t;
                    tcs.TrySetResult(resultTask.Result);
                }).FailOnFaulted();
            return tcs.Task;
        }

        #region Warnings
        private static void ValidateCallTime(
            MethodCall methodCall,
            Stopwatch stopwatch)
        {
            stopwatch.Stop();
            // The threshold is strict: 500 ms logs nothing, while 501 ms logs a warning with the
            // elapsed time and the call.
            if (stopwatch.ElapsedMilliseconds > 500)
                Log.Warn("Long method call {0} ms for {1}",
                    stopwatch.ElapsedMilliseconds,
                    methodCall);
        }
        #endregion
    }
}
