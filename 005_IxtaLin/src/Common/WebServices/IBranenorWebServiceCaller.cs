using System;
using System.Threading;
using System.Threading.Tasks;

using JetBrains.Annotations;

namespace IxtaLin.Common.WebServices
{
    /// <summary>
    /// Calls operation on a web service corresponding to the service type
    /// </summary>
    /// <typeparam name="T">The service type to call method on</typeparam>
    public interface IBranenorWebServiceCaller<T>
    {
        /// <summary>
        /// Executes async function on the supplied web service - returning a result
        /// </summary>
        /// <typeparam name="TResult">The type the function returns</typeparam>
        /// <param name="function">The function to execute</param>
        /// <param name="device">The device</param>
        /// <param name="ct">The cancellation token</param>
        Task<TResult> CallAsync<TResult>([NotNull] Func<T, TResult> function, [NotNull] BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Executes async action on the suppliedwebService
        /// </summary>
        /// <param name="action">The action to execute</param>
        /// <param name="device">The device</param>
        /// <param name="ct">The cancellation token</param>
        Task CallAsync([NotNull] Action<T> action, [NotNull] BranenorDevice device, CancellationToken ct);
    }
}
