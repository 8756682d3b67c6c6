/*
 * The non-generic SucceededResults holds a fixed string constant in Key. The Serializable generic
 * class wraps a Task<T> that is passed in at construction and exposed read-only.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Telvonex.Remoting.Private.ClientSide.Private.Proxying;
using Telvonex.Remoting.Private.Common;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Private.ClientSide
{
    internal class SucceededResults
    {
        public static readonly string Key = "af8102f5-fb00-43f3-bb68-29afc1c5c9cb";
    }

    [Serializable]
    internal class SucceededResults<T>
    {
        public SucceededResults(System.Threading.Tasks.Task<T> succeededTask)
        {
            SucceededTask = succeededTask;
        }

        public System.Threading.Tasks.Task<T> SucceededTask { get; private set; }
    }
}
