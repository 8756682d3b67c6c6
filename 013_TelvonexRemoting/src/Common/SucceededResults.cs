/*
 * Defines a fixed string key and a serializable generic wrapper that holds a Task<T>, set once by
 * its constructor.
 */
using System;
using System.Threading.Tasks;


namespace Telvonex.Remoting.Common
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
