/*
 * Declares an awaitable delay and a method that takes an action and a time span.
 */
using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Common
{
    internal interface ITimer
    {
        Task Delay(TimeSpan timeSpan);
        void TriggerAfter(TimeSpan timeSpan, Action triggerAction);
    }
}
