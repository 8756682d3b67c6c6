/*
 * Combines the result tasks of one call sent to several targets into a single result task.
 */
using Telvonex.Core.Contracts;
using Telvonex.Remoting.Private.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    internal interface IResponseAggregator
    {
        Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues);
    }
}
