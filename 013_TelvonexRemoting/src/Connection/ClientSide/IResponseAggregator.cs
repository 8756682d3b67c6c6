/*
 * Declares one method that combines a list of typed result tasks into a single task of the same
 * type.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ClientSide
{
    internal interface IResponseAggregator
    {
        Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues);
    }
}
