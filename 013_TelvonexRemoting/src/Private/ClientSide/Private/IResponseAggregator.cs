/*
 * Declares a contract that combines a list of pending typed results into one awaited result.
 */
namespace Telvonex.Remoting.Private.ClientSide.Private
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal interface IResponseAggregator
    {
        Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues);
    }
}
