/*
 * Runs blocking calls on a per-device service client without tying up the caller. A call goes from
 * either CallAsync overload to ExecuteFunctionAsync, which obtains a request policy for the device
 * and hands it a delegate that starts the work; StartTaskAsync then creates the client, runs the
 * user function on a long-running task and closes or aborts the client. Cancellation reaches the
 * client in two ways: a token registration aborts it mid-call, and WithCancellationAsync gets the
 * token along with a callback that awaits the started task. Non-fatal failures are rethrown after
 * BranenorWebServiceExceptionHandler reworks them.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common.WebServices;
using IxtaLin.BranenorRequestPolicy;

namespace IxtaLin.Threading
{
    internal class AsyncCallHandler : IAsyncCallHandler
    {
        private readonly IBranenorRequestPolicyProvider branenorRequestPolicyProvider;
        private readonly IWebServiceUtilities webServiceUtilities;

        public AsyncCallHandler(IBranenorRequestPolicyProvider branenorRequestPolicyProvider,
                                IWebServiceUtilities webServiceUtilities)
        {
            this.branenorRequestPolicyProvider = branenorRequestPolicyProvider;
            this.webServiceUtilities = webServiceUtilities;
        }

        /// <summary>
        /// Void form: wraps the action in a function returning a null object so both overloads
        /// share ExecuteFunctionAsync; the returned Task hides that object result.
        /// </summary>
        public Task CallAsync<TClient>(BranenorDevice device, Action<TClient> action,
                                       Func<BranenorDevice, TClient> serviceProvider, CancellationToken ct)
            where TClient : class, IDisposable, ICommunicationObject
        {
            return ExecuteFunctionAsync(device, client =>
                                        {
                                            action(client);
                                            return (object)null;
                                        },
                                        serviceProvider, ct);
        }

        public Task<TResult> CallAsync<TResult, TClient>(BranenorDevice device, Func<TClient, TResult> function,
                                                         Func<BranenorDevice, TClient> serviceProvider,
                                                         CancellationToken ct)
            where TClient : class, IDisposable, ICommunicationObject
        {
            return ExecuteFunctionAsync(device, function, serviceProvider, ct);
        }

        /// <summary>
        /// The policy is created per call, after awaiting the provider with the caller's token, and
        /// is given the device's endpoint Uri, which is computed once before ExecuteAsync runs.
        /// Every time the policy invokes the delegate, StartTaskAsync asks serviceProvider for a
        /// new client.
        /// </summary>
        [SuppressMessage("Usage", "VSTHRD003:Avoid awaiting foreign Tasks", Justification = "Legacy code")]
        private async Task<TResult> ExecuteFunctionAsync<TResult, TClient>(BranenorDevice device,
                                                                           Func<TClient, TResult> function,
                                                                           Func<BranenorDevice, TClient> serviceProvider,
                                                                           CancellationToken ct)
            where TClient : IDisposable, ICommunicationObject
        {
            var requestPolicy = await branenorRequestPolicyProvider.CreateRequestPolicyAsync(device, ct);

            return await requestPolicy.ExecuteAsync(() =>
                                                    {
                                                        return StartTaskAsync<TResult, TClient, BranenorDevice>(device,
                                                                                                             function,
                                                                                                             serviceProvider,
                                                                                                             ct)
                                                                                                             .WithCancellationAsync(async task =>
                                                                                                                                    {
                                                                                                                                        try
                                                                                                                                        {
                                                                                                                                            // Only Branenor and cancellation exceptions are
                                                                                                                                            // swallowed here; anything else from the abandoned
                                                                                                                                            // task still surfaces.
                                                                                                                                            await task;
                                                                                                                                        }
                                                                                                                                        catch (BranenorException) { }
                                                                                                                                        catch (OperationCanceledException) { }
                                                                                                                                    }, ct);
                                                    },
                                                    webServiceUtilities.CreateEndpoint(device).Uri);
        }

        /// <summary>
        /// Generic over the device type only for the serviceProvider call; the exception handler
        /// receives device as BranenorDevice, which is null for any other type.
        /// </summary>
        private static async Task<TResult> StartTaskAsync<TResult, TClient, TDevice>(TDevice device,
                                                                                     Func<TClient, TResult> function,
                                                                                     Func<TDevice, TClient>
                                                                                         serviceProvider,
                                                                                     CancellationToken ct)
            where TClient : ICommunicationObject
        {
            try
            {
                // The synchronous client work, including client creation by serviceProvider, runs
                // inside Telvonex.Core.Threading.LongRunningTask.Run and is awaited here, so its
                // exceptions arrive at the catch below.
                return await Telvonex.Core.Threading.LongRunningTask.Run(() =>
                                                                {
                                                                    var serviceClient = serviceProvider(device);

                                                                    // The registration is disposed when the block ends,
                                                                    // so a cancellation after the call has finished no
                                                                    // longer aborts the client. If the token is already
                                                                    // cancelled, CancellationToken.Register runs the
                                                                    // abort callback at once, and the function then runs
                                                                    // against an aborted client.
                                                                    using (RegisterCancellation(serviceClient, ct))
                                                                    {
                                                                        // The flag turns true only after both the function
                                                                        // and Close return. If either throws, for example
                                                                        // Close failing after a result was obtained, it is
                                                                        // still false and the finally block aborts the
                                                                        // client, so the client always ends closed or
                                                                        // aborted.
                                                                        var successful = false;

                                                                        try
                                                                        {
                                                                            var result = function(serviceClient);

                                                                            serviceClient.Close();

                                                                            successful = true;

                                                                            return result;
                                                                        }
                                                                        finally
                                                                        {
                                                                            if (!successful)
                                                                            {
                                                                                serviceClient.Abort();
                                                                            }
                                                                        }
                                                                    }
                                                                });
            }
            catch (Exception exception) when (exception.IsNotFatal())
            {
                // Only exceptions for which IsNotFatal returns true reach here; others propagate
                // untouched. The handler receives the device and token, and what it returns is
                // thrown in place of the original exception.
                throw BranenorWebServiceExceptionHandler.InterpretAndModifyException(exception, device as BranenorDevice, ct);
            }
        }

        /// <summary>
        /// Exceptions thrown by a registered callback propagate out of the Cancel call on the
        /// token's source, so ObjectDisposedException from aborting an already disposed client is
        /// caught here to keep it from escaping through that Cancel call.
        /// </summary>
        private static CancellationTokenRegistration RegisterCancellation<TClient>(TClient client,
                                                                                   CancellationToken ct)
            where TClient : ICommunicationObject
        {
            return ct.Register(() =>
                               {
                                   try
                                   {
                                       client.Abort();
                                   }
                                   catch (ObjectDisposedException) { }
                               });
        }
    }
}
