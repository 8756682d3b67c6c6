/*
 * Defines the fixed Exception.Data key and the wrapper under which ResponseAggregator attaches a
 * task holding the merged results of the calls that succeeded.
 */
using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    internal class SucceededResults
    {
        public static readonly string Key = "af8102f5-fb00-43f3-bb68-29afc1c5c9cb";
    }

    [Serializable]
    internal class SucceededResults<T>
    {
        public SucceededResults(Task<T> succeededTask)
        {
            SucceededTask = succeededTask;
        }

        public Task<T> SucceededTask { get; private set; }
    }
}
