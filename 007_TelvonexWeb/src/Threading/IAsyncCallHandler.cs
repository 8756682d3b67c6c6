/*
 * Runs a call on a client that serviceProvider creates from the credentials, and returns a Task
 * for it. The second overload also returns the callback's result. The client must be both
 * IDisposable and ICommunicationObject.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Web.Threading
{
    internal interface IAsyncCallHandler
    {
        Task CallAsync<TClient, TCredentials>(TCredentials credentials, Action<TClient> action,
            Func<TCredentials, TClient> serviceProvider, CancellationToken ct)
            where TClient : class, IDisposable, ICommunicationObject;

        Task<TResult> CallAsync<TResult, TClient, TCredentials>(TCredentials credentials, Func<TClient, TResult> function,
            Func<TCredentials, TClient> serviceProvider, CancellationToken ct)
            where TClient : class, IDisposable, ICommunicationObject;
    }
}
