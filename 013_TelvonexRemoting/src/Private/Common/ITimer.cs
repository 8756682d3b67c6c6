/*
 * Abstracts time as an awaitable delay and as running an action after a delay.
 */
using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common
{
    interface ITimer
    {
        Task Delay(TimeSpan timeSpan);
        void TriggerAfter(TimeSpan timeSpan, Action triggerAction);
    }
}
