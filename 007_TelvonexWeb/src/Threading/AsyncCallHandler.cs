/*
 * The void overload wraps its action in a function that returns null, so both overloads share one
 * path. Inside Task.Run the client is created, and a cancellation registration can abort it in the
 * middle of the call. A communication failure seen while cancellation is requested is rethrown as
 * OperationCanceledException, and other communication failures go through ExceptionConverter.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Web.WebService.ExceptionHandling;

namespace Telvonex.Web.Threading
{
    /// <summary>
    /// Runs a web-service call on a background task with a fresh client from the service
    /// provider, closes the client after the call (aborts it on failure or cancellation) and turns
    /// a transport failure that carries a SOAP fault into that fault.
    /// </summary>
    internal class AsyncCallHandler : IAsyncCallHandler
    {
        public Task CallAsync<TClient, TCredentials>(TCredentials credentials, Action<TClient> action,
            Func<TCredentials, TClient> serviceProvider, CancellationToken ct)
            where TClient : class, IDisposable, ICommunicationObject
        {
            return CallAsync<object, TClient, TCredentials>(credentials, client =>
            {
                action(client);
                return null;
            }, serviceProvider, ct);
        }

        public async Task<TResult> CallAsync<TResult, TClient, TCredentials>(TCredentials credentials, Func<TClient, TResult> function,
            Func<TCredentials, TClient> serviceProvider, CancellationToken ct)
            where TClient : class, IDisposable, ICommunicationObject
        {
            try
            {
                // Passing ct to Task.Run skips the work if cancellation is already requested; then
                // no client is created and the task's cancellation exception propagates, because
                // the catch blocks do not catch it.
                return await Task.Run(() =>
                {
                    var client = serviceProvider(credentials);
                    // Disposing the registration when the block ends detaches the client from the
                    // token, so a cancellation after the call no longer reaches it.
                    using (ct.Register(client.Abort))
                    {
                        var successful = false;
                        try
                        {
                            var result = function(client);
                            client.Close();
                            // This flag is set only after Close returns, so an exception from the
                            // call or from Close makes the finally block abort the client.
                            successful = true;
                            return result;
                        }
                        finally
                        {
                            if (!successful)
                            {
                                client.Abort();
                            }
                        }
                    }
                }, ct).ConfigureAwait(false);
            }
            catch (CommunicationException) when (ct.IsCancellationRequested)
            {
                // Aborting the client on cancellation makes the pending call fail with a
                // CommunicationException, which is reported as a cancellation instead.
                throw new OperationCanceledException(ct);
            }
            catch (CommunicationException e) when (e is not FaultException)
            {
                // FaultException derives from CommunicationException and is excluded by the
                // filter, so service faults reach the caller unchanged.
                throw ExceptionConverter.ToFaultException(e);
            }
        }
    }
}
