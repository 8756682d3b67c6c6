using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Threading
{
    /// <summary>
    /// Provides means for making the use of services asynchronous.
    /// </summary>
    internal interface IAsyncCallHandler
    {
        /// <summary>
        /// Invokes an action that uses a session to a service. The session is safely closed and
        /// disposed of when the action is done.
        /// </summary>
        /// <typeparam name="TClient">The type of service to use</typeparam>
        /// <param name="device">The device the service is accessed on</param>
        /// <param name="action">The action to be done with the service when the session is open</param>
        /// <param name="serviceProvider">A function that creates a <see cref="ServiceHandle"/> with
        /// <see cref="BranenorDevice"/> as input.</param>
        /// <param name="ct">A cancellation token</param>
        /// <returns>A <see cref="Task"/></returns>
        Task CallAsync<TClient>(
            BranenorDevice device,
            Action<TClient> action,
            Func<BranenorDevice, TClient> serviceProvider,
            CancellationToken ct)
        where TClient : class, IDisposable, ICommunicationObject;

        /// <summary>
        /// Invokes an action that uses a session to a service and returns the action's result.
        /// The session is safely closed and disposed of when the action is done.
        /// </summary>
        /// <typeparam name="TResult">The type of the action's result</typeparam>
        /// <typeparam name="TClient">The type of service to use</typeparam>
        /// <param name="device">The device the service is accessed on</param>
        /// <param name="function">The function/action to be done with the service when the session is
        /// open. The function already has the arguments cached.</param>
        /// <param name="serviceProvider">A function that creates a service with
        /// <see cref="BranenorDevice"/> as input</param>
        /// <param name="ct">A cancellation token</param>
        /// <returns>The value returned by the function parameter.</returns>
        Task<TResult> CallAsync<TResult, TClient>(
            BranenorDevice device,
            Func<TClient, TResult> function,
            Func<BranenorDevice, TClient> serviceProvider,
            CancellationToken ct)
        where TClient : class, IDisposable, ICommunicationObject;
    }
}
